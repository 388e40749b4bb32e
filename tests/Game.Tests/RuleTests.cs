/*
 * Checks ProtoType's table-text parsers and GameDefine's formulas directly, with no game session.
 * Each assertion pins one input against its expected result: empty fields, malformed numbers,
 * lists, tuples and points, plus boundary values of the costs, sizes, merge cooldowns and speeds.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>ProtoType's parsing rules and GameDefine's computations, each once.</summary>
    public class RuleTests
    {
        readonly ProtoType m_pt = new ProtoType();

        [Fact]
        public void ProtoTypeParsesFieldsAsTheTablesWriteThem()
        {
            Assert.Equal(new List<string> { "1", "", "3" }, m_pt.StrSpliteLine("1\t\t3"));
            // Unparsable text gives 0, and surrounding spaces are accepted.
            Assert.Equal(0, m_pt.StrTo_Int("abc"));
            Assert.Equal(7, m_pt.StrTo_Int(" 7 "));
            // Unlike StrTo_Int, the short converter throws on empty input.
            Assert.Throws<System.FormatException>(() => m_pt.StrTo_Short(""));
            Assert.Equal(0f, m_pt.StrTo_Float("x"));
            Assert.Equal(new List<int> { 1, 2, 3 }, m_pt.StrTo_IntList("[1,2,3]"));
            Assert.Empty(m_pt.StrTo_IntList("[]"));
            // Tuple items are not trimmed; the space after the comma is kept.
            Assert.Equal(new List<string> { "a", " b" }, m_pt.TupleTo_StrList("{a, b}"));
            Assert.Equal(new Vector3(1, 2.5f, 3), m_pt.StrTo_Point("{1,2.5,3}"));
            // A point with only two components gives the zero vector.
            Assert.Equal(Vector3.zero, m_pt.StrTo_Point("{1,2}"));
            Assert.Equal(2, m_pt.StrTo_PointList("[{1,2,3},{4,5,6}]").Count);

            // A device whose culture writes decimals with a comma reads the tables' points alike.
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            var comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            // Switching the thread's culture to one with a comma decimal separator shows the
            // parsers do not depend on the current culture.
            System.Globalization.CultureInfo.CurrentCulture = comma;
            try
            {
                Assert.Equal(0.5f, m_pt.StrTo_Float("0.5"));
                Assert.Equal(new Vector3(1, 2.5f, 3), m_pt.StrTo_Point("{1,2.5,3}"));
            }
            finally
            {
                // The culture is restored in finally so later tests on this thread parse as
                // before.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void GameDefineComputesCostsSizesAndSpeeds()
        {
            // 601 costs 2 while 600 costs 1, so the step lies between these two inputs.
            Assert.Equal(2, GameDefine.GetCostOfTime(601));
            Assert.Equal(1, GameDefine.GetCostOfTime(600));
            Assert.Equal(0.5f, GameDefine.GetZWithWeight(250), 3);
            Assert.Equal(10f, GameDefine.ComputeDiameter(1000), 3);
            Assert.Equal(20f, GameDefine.ComputeMergeCD(1600), 3);
            // A tiny weight falls to the minimum merge cooldown.
            Assert.Equal(GameDefine.MIN_MERGE_CD, GameDefine.ComputeMergeCD(1));
            Assert.Equal(9.55f, GameDefine.ComputeBallSpeed(100, 1), 2);
            Assert.Equal(0.5f, GameDefine.ComputeBallSpeed(100, 0), 3);
            // Speed falls as weight grows past 800.
            Assert.True(GameDefine.ComputeBallSpeed(800, 1) > GameDefine.ComputeBallSpeed(801, 1));
            Assert.Equal("Head_7.png", GameDefine.GetHeadIconName(7));
            Assert.Equal("Ball", GameDefine.NameSpitInstance("Ball (Instance)"));
        }
    }
}
