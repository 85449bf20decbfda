using System.Collections.Generic;

public class ConditionAND : ConditionGroup
{
    protected override bool Check()
    {
        // Starts true so an empty group passes.
        bool result = true;

        // Last Result = T && T && T...
        // Last Result = T && T && F (return F)

        List<Condition> conditions = Conditions;

        for (int i = 0; i < conditions.Count; ++i)
        {
            Condition condition = conditions [i];

            // Stops at the first false, so later conditions are not checked and their LastResult
            // keeps the old value.
            result &= condition.DoCheck();
            if (result == false)
            {
                return result;
            }
        }

        return result;
    }
}
