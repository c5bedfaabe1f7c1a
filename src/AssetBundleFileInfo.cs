/*
 * Parses a text table of asset bundle entries into a lookup by bundle name, each entry holding a
 * file size and a CRC. The constructor fills the dictionary once, and Get and Contains only query
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;

[Serializable]
public class AssetBundleFileInfo
{
	public readonly long FileSize;
	public readonly uint CRC;

	public AssetBundleFileInfo(long _fileSize, uint _crc)
	{
		FileSize = _fileSize;
		CRC = _crc;
	}
}


[Serializable]
public class AssetBundleFileInfos
{
	readonly Dictionary<string, AssetBundleFileInfo> m_infos = new Dictionary<string, AssetBundleFileInfo>();

	public AssetBundleFileInfos(string text)
	{
		StringReader reader = new StringReader(text);
		while (true)
		{
			// read line
			string readLine = reader.ReadLine();
			// Reading stops at the end of the text or at the first empty line, so any lines after
			// a blank one are ignored.
			if (string.IsNullOrEmpty(readLine))
				break;

			// 분리
			var splitLine = readLine.Split('|');
			// Each line must be name|size|crc; fewer than three fields or non-numeric values
			// throw, and a repeated name throws from Dictionary.Add.
			var abName = splitLine[0];
			var size = long.Parse(splitLine[1]);
			var crc = uint.Parse(splitLine[2]);
			m_infos.Add(abName, new AssetBundleFileInfo(size, crc));
		}
	}

	public AssetBundleFileInfo Get(string assetBundleName)
	{
		AssetBundleFileInfo value;
		if (m_infos.TryGetValue(assetBundleName, out value))
			return value;

		return null;
	}

	public bool Contains(string assetBundleName)
	{
		return m_infos.ContainsKey(assetBundleName);
	}
}
