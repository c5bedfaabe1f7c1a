/*
 * Survey answer: a selection count plus an int array of answers, which is null by default.
 */
namespace ServerLibrary.Packets
{
	public struct SurveyAnswerInfo
    {
        public int SelectCount;
        public int[] Answers;
    }
}
