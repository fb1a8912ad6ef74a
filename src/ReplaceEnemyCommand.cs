/*
 * Replaces the enemies of removeType in one region. Each match is killed and logged as an
 * activity, and then a RegionPlaceEnemyCommand runs for replaceType with a place list holding the
 * region once per removed enemy.
 */
using System.Collections.Generic;

internal class ReplaceEnemyCommand : Command
{
    Region region;
    Card.Type removeType;

    Card.Type replaceType;

    public ReplaceEnemyCommand(Region region, Card.Type removeType, Card.Type replaceType, Command next)
    {
        this.next = next;
        this.region = region;
        this.removeType = removeType;
        this.replaceType = replaceType;
    }

    private Command getRemoveCommand(Enemy enemy, Command next)
    {
        return new KillCardCommand(enemy, new DelegateCommand(delegate
        {
            ActivityController.Get.Submit(enemy.getActivityIcon(), string.Format(DynamicLocalization.instance.Get("ActivityRemovedEnemyFromRegion"), this.region.regionIcon));
        }, next));
    }

    public override Command execute()
    {
        List<Region> places = new List<Region>();

        // The place command is built first, so it ends up innermost and runs after all the kills.
        // places is filled below, after it has been handed over.
        next = new RegionPlaceEnemyCommand(replaceType, places, next);


        var enemies = region.enemies.enemyDeck.GetModel().FindAll(item => item.type == removeType);

        foreach (Enemy enemy in enemies)
        {
            // Example: two matching enemies give places [region, region], and none give an empty
            // list.
            places.Add(region);
            next = getRemoveCommand(enemy, next);
        }



        return next;
    }
}
