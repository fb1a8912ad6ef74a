/*
 * Branches on a condition about the current character: execute returns next when the condition
 * holds and fail otherwise, and fail defaults to null. create builds the condition set from the
 * JSON params.
 */
using System.Collections;

internal class TestCommand : Command
{
    CurrentCharacterCondition condition;

    Command fail;

    public TestCommand(CurrentCharacterCondition condition, Command succes, Command fail = null)
    {
        this.condition = condition;

        this.next = succes;
        this.fail = fail;
    }

    public override Command execute()
    {
        if (condition.evaluate()) return next;
        else return fail;
    }

    public static Command create(Hashtable json, Command success, Command fail)
    {
        return new TestCommand(CurrentCharacterConditionSet.create((Hashtable)json["params"]),
                               success,
                               fail);
    }
}
