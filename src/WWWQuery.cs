/*
 * Base for the prompts RetryWebDownload uses: retry and carrier-data questions answered through
 * callbacks, plus the carrier-data permission flag, which starts false.
 */
using System;
using System.Security.Cryptography;

using UnityEngine;

public abstract class WWWQuery
{
	protected WWWQuery()
	{
		AllowCarrierData = false;
	}

	public bool AllowCarrierData { get; set; }

	public abstract void QueryRetry(string assetBundleName, DownloadErrorType errorType,
	                                  Action onConfirmRetry);

	public abstract void QueryAllowCarrierData(string assetBundleName, Action onAllowCarrierData);

	public abstract void Close();
}
