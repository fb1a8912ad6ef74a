/// <summary>
/// A monster card: its fight is its use task and its before-roll effect its draw task. It lies
/// face down until revealed.
/// </summary>
public class Enemy : Card
{
    public int attack;
    public int defense;
    public int special;
    public bool beforeAction;

    public bool isRevealed { get; set; }
    public bool autoAttack { get; set; }

    public bool isBig()
    {
        return type == Type.EnemyBig;
    }

    /// <summary>
    /// Such an enemy raises the EnemyFight triggers before its fight is built.
    /// </summary>
    public bool isBeforeAction()
    {
        return beforeAction;
    }

    /// <summary>
    /// "Activity-Enemy-Small", "-Medium" or "-Big".
    /// </summary>
    public string getActivityIcon()
    {
        return "Activity-Enemy-" + (type == Type.EnemyBig ? "Big" : type == Type.EnemyMedium ? "Medium" : "Small");
    }

    public override void Reset()
    {
        base.Reset();
        isRevealed = false;
        autoAttack = false;
    }
}
