/*
 * Mediation client contract for passing GDPR consent values as string pairs.
 */
namespace GoogleMobileAds.Common.Mediation.InMobi
{
    using System.Collections.Generic;

    public interface IInMobiClient
    {
        void UpdateGDPRConsent(Dictionary<string, string> consentObject);
    }
}
