using Seldevel.Alerts;
using Xunit;

namespace IxdaRex.Tests
{
    public class AlertTests
    {
        // Each trigger against (state, changed): fail-each, fail-start, pass-end, pass-each.
        [Theory]
        [InlineData(ConditionState.Fail, false, true, false, false, false)]
        [InlineData(ConditionState.Fail, true, true, true, false, false)]
        [InlineData(ConditionState.Pass, true, false, false, true, true)]
        [InlineData(ConditionState.Pass, false, false, false, false, true)]
        public void TriggersFireOnTheirStates(ConditionState state, bool changed, bool eachFail, bool start, bool end, bool eachPass)
        {
            Assert.Equal(eachFail, ConditionStateTrigger.EachTimeAlertConditionsFail.Matches(state, changed));
            Assert.Equal(start, ConditionStateTrigger.WhenAlertConditionsStart.Matches(state, changed));
            Assert.Equal(end, ConditionStateTrigger.WhenAlertConditionsEnd.Matches(state, changed));
            Assert.Equal(eachPass, ConditionStateTrigger.EachTimeAlertConditionsPass.Matches(state, changed));
        }
    }
}
