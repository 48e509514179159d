// Stand-in of Unity Ads (UnityEngine.Advertisements). No ad network exists here: ads are not supported,
// never ready, and Show answers Failed. Only a test's own call to AnswerForTest makes it ready with a result.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static ShowResult? testAnswer;

		public static bool isSupported { get { return testAnswer.HasValue; } }
		public static bool IsReady() { return testAnswer.HasValue; }

		public static void Show(string placementId, ShowOptions options)
		{
			if (options != null && options.resultCallback != null) options.resultCallback(testAnswer ?? ShowResult.Failed);
		}

		// テスト専用：nullで広告なしに戻る
		public static void AnswerForTest(ShowResult? answer) { testAnswer = answer; }
	}
}
