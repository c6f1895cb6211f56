// Stands in for the maker's mail/share plugin (SeltaVex.Share): SendFeedback would open a feedback
// mail to the developer; here it is logged and counted.
using UnityEngine;

namespace SeltaVex
{
	public static class Share
	{
		/// <summary>Feedback mails "sent".</summary>
		public static int FeedbackSent;

		public static void SendFeedback()
		{
			FeedbackSent++;
			Debug.Log("[mail] feedback");
		}
	}
}
