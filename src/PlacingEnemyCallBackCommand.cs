/*
 * Tracks region picks while enemies are placed. The first selected region receives every enemy in
 * the stack and empties it, so later picks bind none. Auto-attacking enemies are kept, and OnDone
 * turns them into fights that run before the PlaceRegionEnemy trigger dispatch.
 */
using System.Collections.Generic;

internal class PlacingEnemyCallBackCommand : CallbackCommand
{
    List<Region> regions;
    Stack<Enemy> enemies;

    List<Region> regionsOfInterest;

    Stack<Enemy> autoAttackEnemies;

    public PlacingEnemyCallBackCommand(Stack<Enemy> enemies, List<Region> regionsOfInterest, Command next)
    {
        this.enemies = enemies;
        this.next = next;

        this.regions = new List<Region>();

        this.regionsOfInterest = regionsOfInterest;

        autoAttackEnemies = new Stack<Enemy>();

        Region.onSelected = onSelected;
    }

    void onSelected(Region region)
    {
        regionsOfInterest.Remove(region);
        regions.Add(region);

        while (enemies.Count > 0)
        {
            var enemy = enemies.Pop();
            region.enemies.Bind(enemy);

            if (enemy.autoAttack)
            {
                autoAttackEnemies.Push(enemy);
            }

        }
    }

    public void OnDone()
    {
        HUDController.Get.hideMapInfo();
        HandController.Get.onPlacingActionFinished -= OnDone;

        next = new DispatchTriggersCommand(TaskDispatcher.Trigger.Event.PlaceRegionEnemy, next, delayed: false);

        Region.onSelected = null;

        // Each fight wraps the chain, so the two stack reversals cancel out: enemies popped A then
        // B at selection fight A then B.
        while (autoAttackEnemies.Count > 0)
        {
            next = new EnemyFightCommand(autoAttackEnemies.Pop(), next);
        }

        isDone = true;
    }
}
