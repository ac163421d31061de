/*
 * OnClickClose raises onClose, to which EditorAdAgent subscribes its close handler.
 */
using System;
using UnityEngine;

namespace AdsManagement
{
	public class EditorAgentInterstitial : MonoBehaviour
	{
		public event Action onClose;

		public void OnClickClose()
		{
			onClose();
		}
	}
}
