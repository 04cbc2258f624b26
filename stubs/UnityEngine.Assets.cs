// Stand-in for Unity's Addressables and Localization packages: an asset reference by its GUID, and a string
// of the one locale, given where the scene is built.
namespace UnityEngine.AddressableAssets
{
	public class AssetReference
	{
		public AssetReference( string _strGuid ) { AssetGUID = _strGuid; }

		public string AssetGUID { get; }
	}
}

namespace UnityEngine.Localization
{
	public class LocalizedString
	{
		private readonly string m_strText;

		public LocalizedString( string _strText ) { m_strText = _strText; }

		public string GetLocalizedString() { return m_strText; }
	}
}
