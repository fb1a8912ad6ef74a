/*
 * Passes when the current character's lastEnemySlained matches any card type in a list parsed at
 * construction. The EnemySlain value may be a JSON array or a single string. The generic Enemy
 * type stands for any of EnemySmall, EnemyMedium and EnemyBig.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[SerializeAll]
class EnemySlainCondition : CurrentCharacterCondition
{
    List<Card.Type> conditionSet;

    public EnemySlainCondition()
    {
    }

    public EnemySlainCondition(System.Collections.Hashtable json)
    {
        Card.Type parsedElement = Card.Type.Unknown;
        // Anything that is not an ArrayList, including a plain string, goes to the single-value
        // branch below.
        var jsonArr = json["EnemySlain"] is System.Collections.ArrayList ? (System.Collections.ArrayList)json["EnemySlain"] : null;

        conditionSet = new List<Card.Type>();
        if (jsonArr != null)
        {
            foreach (var element in jsonArr)
            {
                // Null array entries are skipped instead of parsed, so an array holding only nulls
                // leaves an empty list, and an empty list never passes.
                if (element == null) continue;
                parsedElement = CardFactory.cardTypeParser((string)element);
                conditionSet.Add(parsedElement);
            }
        }
        else
        {
            parsedElement = CardFactory.cardTypeParser((string)json["EnemySlain"]);
            conditionSet.Add(parsedElement);
        }
    }

    public override bool evaluate()
    {
        bool result = false;
        foreach (var element in conditionSet)
        {
            // Enemy works as a wildcard: a list holding only Enemy passes after EnemyMedium was
            // slain, but not after any other type.
            if (element == Card.Type.Enemy)
            {
                if (GameStateController.Get.currentCharacter.lastEnemySlained == Card.Type.EnemySmall ||
                    GameStateController.Get.currentCharacter.lastEnemySlained == Card.Type.EnemyMedium ||
                    GameStateController.Get.currentCharacter.lastEnemySlained == Card.Type.EnemyBig)
                {
                    result = true;
                    break;
                }
            }
            else if (element == GameStateController.Get.currentCharacter.lastEnemySlained)
            {
                result = true;
                break;
            }
        }
        return result;
    }
}
