/*
 * Startup step: when BMGDPR.IsEU() is true and consent is not yet agreed, the GDPR dialog runs
 * first; then LoadCompleteTime is logged with the realtime since startup, the play scene loads and
 * the activity indicator starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingHandler : MonoBehaviour 
{
	void Start()
	{
		if(BMGDPR.IsEU() && !PriveLio.Platform.IsGDPRAgreed)
		{
		    BMGDPR.ShowGDPR (null, result=> { 
		        DWATTLight.logEvent("LoadCompleteTime", new object[] { Time.realtimeSinceStartup.ToString(), "IN"});

		        SceneManager.LoadScene ("play");
		        Handheld.StartActivityIndicator ();
            });
		}
		else
		{
		    DWATTLight.logEvent("LoadCompleteTime", new object[] { Time.realtimeSinceStartup.ToString(), "IN"});

		    SceneManager.LoadScene ("play");
		    Handheld.StartActivityIndicator ();
        }
	}
}
