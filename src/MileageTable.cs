/*
 * Parses the mileage reward CSV into a static dictionary keyed by reward step. Each entry holds
 * the points needed, a description, a reward count and three reward type/value pairs. Load fills
 * the dictionary, Get looks up a step and returns null when it is absent, and Clear empties the
 * dictionary before another load.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Script.Common;

/// <summary>
/// 마일리지 테이블 파서
/// 
/// 마일리지 테이블을 파싱하여 담는 딕셔너리
/// </summary>
public class MileageTable
{
    public static Dictionary<int, MileageInfo> m_elements = new Dictionary<int, MileageInfo>();

    public class MileageInfo
    {
        public int m_mileageRewardStep;
        public int m_mileagePoint;
        public string m_desc;
        public int m_rewardCount;
        public RewardType[] m_mailType;
        public int[] m_value;

        public MileageInfo(int _mileageRewardStep, int _mileagePoint, string _desc, int _rewardCount, RewardType[] _mailType, int[] _value)
        {
            m_mileageRewardStep = _mileageRewardStep;
            m_mileagePoint = _mileagePoint;
            m_desc = _desc;
            m_rewardCount = _rewardCount;
            m_mailType = _mailType;
            m_value = _value;
        }

        public MileageInfo()
        {
        }
    }
    #region CSV Parse

    const string _MileageRewardStep                 = "MileageRewardStep";
    const string _MileagePoint                      = "MileagePoint";
    const string _Desc                              = "Desc";
    const string _RewardCount                       = "RewardCount";
    const string _MailType                          = "MailType_";
    const string _Value                             = "Value_";

    #endregion

    /// <summary>
    /// csv 파싱
    /// </summary>
    /// <param name="stream"></param>
    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);
        for (int rIdx = 0; rIdx < csvData.RowCount; rIdx++)
        {
            CSVRow row = csvData.GetRow(rIdx);
            int mileageRewardStep = row.GetInt(_MileageRewardStep);

            // Each row has exactly three reward slots, read from MailType_0 to MailType_2 and
            // Value_0 to Value_2; for example, i = 1 reads MailType_1 and Value_1.
            const int count = 3;
            RewardType[] mailType = new RewardType[count];
            int[] value = new int[count];

            for (int i = 0; i < count; i++)
            {
                mailType[i] = row.GetEnum<RewardType>(_MailType + i);
                value[i] = row.GetInt(_Value + i);
            }

            MileageInfo element = new MileageInfo(
                row.GetInt(_MileageRewardStep),
                row.GetInt(_MileagePoint),
                row.GetString(_Desc),
                row.GetInt(_RewardCount),
                mailType,
                value);

            // Dictionary.Add throws ArgumentException on a key already present, so a repeated
            // MileageRewardStep, or a second Load without Clear, fails there and leaves the
            // earlier rows added.
            m_elements.Add(mileageRewardStep, element);
        }
    }

    public static MileageInfo Get(int rewardStep)
    {
        // This new instance is discarded: TryGetValue overwrites element, and a miss returns null.
        MileageInfo element = new MileageInfo();

        bool isSuccess = m_elements.TryGetValue(rewardStep, out element);
        return isSuccess ? element : null;
    }

    public static int MileageStepCount()
    {
        // Counts distinct loaded steps, not the highest step number.
        return m_elements.Count;     
    }

    public static void Clear()
    {
        m_elements.Clear();
    }

}
