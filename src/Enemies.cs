using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The enemies standing in one region, held in the region's enemy deck.
/// </summary>
public class Enemies : MonoBehaviour
{
    /// <summary>
    /// How many enemies of each size stand here.
    /// </summary>
    public class Info
    {
        public int smallCnt;
        public int mediumCnt;
        public int bigCnt;

        /// <summary>
        /// Tooltip text such as "2 x [EnemySmall] 1 x [EnemyBig] ", with the white icons when
        /// white is set; empty with no enemies.
        /// </summary>
        public string Print(bool white = false)
        {
            string suffix = white ? "White" : string.Empty;
            string result = string.Empty;
            if (smallCnt > 0) result += string.Format("{0} x [EnemySmall{1}] ", smallCnt, suffix);
            if (mediumCnt > 0) result += string.Format("{0} x [EnemyMedium{1}] ", mediumCnt, suffix);
            if (bigCnt > 0) result += string.Format("{0} x [EnemyBig{1}] ", bigCnt, suffix);
            return result;
        }
    }

    public UIDeck enemyDeck;

    public int Count
    {
        get { return enemyDeck.GetCount(); }
    }

    public Info info
    {
        get
        {
            Info result = new Info();
            foreach (Card card in enemyDeck.GetModel().GetAll())
            {
                if (card.type == Card.Type.EnemySmall) result.smallCnt++;
                else if (card.type == Card.Type.EnemyMedium) result.mediumCnt++;
                else if (card.type == Card.Type.EnemyBig) result.bigCnt++;
            }
            return result;
        }
    }

    public void Bind(Enemy enemy)
    {
        enemy.Bind(enemyDeck.GetModel(), false);
    }

    /// <summary>
    /// Every enemy goes back to the shared deck of its size.
    /// </summary>
    public void Reset()
    {
        foreach (Card card in enemyDeck.GetModel().GetAll())
            GameStateController.Get.GetDeck(card.type).KillCard(card);
    }

    public void Show()
    {
        CardViewController.Get.Show(enemyDeck, UICardBase.Action.Open, UICardBase.Position.Any, UICardBase.State.VIEW);
    }

    /// <summary>
    /// One icon per enemy, e.g. "[EnemySmall], [EnemyBig]".
    /// </summary>
    public string Print()
    {
        return string.Join(", ", enemyDeck.GetModel().GetAll().ConvertAll(card => string.Format("[{0}]", card.type)).ToArray());
    }
}
