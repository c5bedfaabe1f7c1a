/*
 * Holds the build version as one packed integer and formats it in 2.4.2 digit groups: 18061500
 * gives "18.0615.00".
 */
using UnityEngine;

/// <summary>
/// Execute 버전
/// 年(18/19/20...).月(0101/0102...).failed(00)
/// </summary>
public class ExecuteVersion
{
    public const int Version = 18061500;

    public static string GetVersionString()
    {
        //xx.xxxx.xx Year/Month/Failed
        return string.Format("{0:00}.{1:0000}.{2:00}", Version / 1000000, Version / 100 % 10000, Version % 100);
    }
}
