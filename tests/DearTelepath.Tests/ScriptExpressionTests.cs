/*
 * Checks the script's conversion of infix text to RPN and its evaluation of arithmetic and
 * comparison expressions, using a bare component.
 */
using UnityEngine;
using Xunit;

public class ScriptExpressionTests : GameTest
{
	[Fact]
	public void OperatorsTakeTheirPriorityAndComparisonsDecide()
	{
		ScriptManegerScroll script = new GameObject("ScriptManegerScroll").AddComponent<ScriptManegerScroll>();

		Assert.Equal("1 2 3 * +", script.ConvertIN2RPN("1 + 2 * 3"));
		Assert.Equal(7f, script.CalculateRPN(script.ConvertIN2RPN("1 + 2 * 3")));
		Assert.Equal(5f, script.CalculateRPN(script.ConvertIN2RPN("8 / 4 + 3")));
		Assert.Equal(3f, script.CalculateRPN(script.ConvertIN2RPN("9 - 2 * 3")));
		// Subtracting left to right gives 10 - 4 - 3 = 3; grouping from the right would give 9.
		Assert.Equal(3f, script.CalculateRPN(script.ConvertIN2RPN("10 - 4 - 3")));
		// Comparisons bind looser than arithmetic, so 10 - 3 - 2 becomes 5 before == is tested.
		Assert.True(script.ConditionCalculateRPN(script.ConvertIN2RPN("5 == 10 - 3 - 2")));
		Assert.True(script.ConditionCalculateRPN(script.ConvertIN2RPN("2 * 3 >= 6")));
		Assert.False(script.ConditionCalculateRPN(script.ConvertIN2RPN("1 + 1 == 3")));
		Assert.True(script.ConditionCalculateRPN(script.ConvertIN2RPN("4 != 5")));
		Assert.False(script.ConditionCalculateRPN(script.ConvertIN2RPN("4 < 2")));
	}
}
