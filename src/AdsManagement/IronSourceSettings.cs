using UnityEngine;

namespace AdsManagement
{
	/// <summary>
	/// Asset holding the IronSource app keys and a debug flag, created through the
	/// Assets/IronSource/Settings menu; IronSourceAgent loads it from Resources and reads
	/// androidAppKey and debug.
	/// </summary>
	[System.Serializable]
	[CreateAssetMenu(fileName = "IronSourceSettings", menuName = "Assets/IronSource/Settings", order = 0)]
	public class IronSourceSettings : ScriptableObject
	{
		[SerializeField]
		private string m_androidAppKey = string.Empty;
		[SerializeField]
		private string m_iOSAppKey = string.Empty;
		[SerializeField]
		private bool m_debugMode = true;

		public string androidAppKey
		{
			get
			{
				return m_androidAppKey;
			}
		}

		public string iOSAppKey
		{
			get
			{
				return m_iOSAppKey;
			}
		}

		public bool debug
		{
			get
			{
				return m_debugMode;
			}
		}
	}
}
