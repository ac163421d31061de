/*
 * OnClickSkip and OnClickClose raise onSkip and onClose, which EditorAdAgent maps to Closed, or to
 * Closed then Rewarded.
 */
using System;
using UnityEngine;

namespace AdsManagement
{
	public class EditorAgentRewardedVideo : MonoBehaviour
	{
		public event Action onSkip;
		public event Action onClose;

		public void OnClickSkip()
		{
			onSkip();
		}

		public void OnClickClose()
		{
			onClose();
		}
	}
}
