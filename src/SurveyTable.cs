using System.Collections.Generic;
using System.IO;

/// <summary>
/// Survey questions (one row per question, in file order within a survey id) and the reward of
/// each survey. A question's choices are read from Element_1 up to Element_MaxElementCount, empty
/// cells skipped.
/// </summary>
public class SurveyTable
{
    public const int MaxElementCount = 10;

    private const string _SurveyID = "SurveyID";
    private const string _Title = "Title";
    private const string _RowCount = "RowCount";
    private const string _MaxSelectCount = "MaxSelectCount";
    private const string _Element = "Element_";
    private const string _IconName = "IconName";
    private const string _Value = "Value";

    private static readonly Dictionary<int, List<Answer>> m_answers = new Dictionary<int, List<Answer>>();
    private static readonly Dictionary<int, Reward> m_rewards = new Dictionary<int, Reward>();

    public static string[] ColumnNames
    {
        get
        {
            var names = new List<string> { _SurveyID, _Title, _RowCount, _MaxSelectCount };
            for (int i = 1; i <= MaxElementCount; i++)
            {
                names.Add(_Element + i);
            }
            return names.ToArray();
        }
    }

    public static string[] RewardColumnNames
    {
        get { return new[] { _SurveyID, _IconName, _Value }; }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            int surveyID = row.GetInt(_SurveyID);
            var elements = new List<string>();
            for (int n = 1; n <= MaxElementCount; n++)
            {
                string element = row.SafeGetString(_Element + n);
                if (element.Length > 0)
                {
                    elements.Add(element);
                }
            }

            List<Answer> answers;
            if (!m_answers.TryGetValue(surveyID, out answers))
            {
                answers = new List<Answer>();
                m_answers.Add(surveyID, answers);
            }
            answers.Add(new Answer(row.GetString(_Title), row.GetInt(_RowCount), row.GetInt(_MaxSelectCount), elements.ToArray()));
        }
    }

    public static void LoadReward(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream);

        for (int i = 0; i < csvData.RowCount; i++)
        {
            CSVRow row = csvData.GetRow(i);
            int surveyID = row.GetInt(_SurveyID);
            m_rewards.Add(surveyID, new Reward(surveyID, row.GetString(_IconName), row.GetInt(_Value)));
        }
    }

    /// <summary>
    /// The questions of a survey in order; null for an unknown id.
    /// </summary>
    public static Answer[] Get(int surveyID)
    {
        List<Answer> answers;
        return m_answers.TryGetValue(surveyID, out answers) ? answers.ToArray() : null;
    }

    /// <summary>
    /// A survey without a reward row gives a reward whose SurveyID is -1.
    /// </summary>
    public static Reward GetReward(int surveyID)
    {
        Reward reward;
        return m_rewards.TryGetValue(surveyID, out reward) ? reward : new Reward(-1, string.Empty, 0);
    }

    public static void Clear()
    {
        m_answers.Clear();
        m_rewards.Clear();
    }

    /// <summary>
    /// One question: its title, its choices, how many choices stand on a line and how many may be
    /// picked.
    /// </summary>
    public class Answer
    {
        public string Title;
        public int RowCount;
        public int MaxSelectCount;
        public string[] Elements;

        public Answer(string title, int rowCount, int maxSelectCount, string[] elements)
        {
            Title = title;
            RowCount = rowCount;
            MaxSelectCount = maxSelectCount;
            Elements = elements;
        }
    }

    public class Reward
    {
        public int SurveyID;
        public string IconName;
        public int Value;

        public Reward(int surveyID, string iconName, int value)
        {
            SurveyID = surveyID;
            IconName = iconName;
            Value = value;
        }
    }
}
