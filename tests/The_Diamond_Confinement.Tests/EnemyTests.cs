/*
 * Checks the enemy waves that start with the heist: when and how often guards spawn, how they are
 * armed, blipped and set against the player's group, which spawn points they take, and how dead,
 * deleted and stopped enemies are handled. Each test starts the heist with F10 and moves game time
 * on with Host.Run and Host.Frame.
 */
using System.Linq;
using GTA;
using GTA.Math;
using Xunit;
using static The_Diamond_Confinement.Groups;

namespace The_Diamond_Confinement.Tests
{
    public class EnemyTests : ModTest
    {
        [Fact]
        public void EnemiesSpawnEveryFourSecondsUpToEightArmedAndHostile()
        {
            StartHeist();
            // No enemy by 4000 ms, but the very next frame brings the first, so spawning waits for
            // four seconds of game time.
            Host.Run(4000);
            Assert.Empty(EnemyHandler.Enemies);
            Host.Frame();
            Ped enemy = Assert.Single(EnemyHandler.Enemies);
            Assert.Contains(EnemyHandler.FIBPeds, hash => new Model(hash) == enemy.Model);
            Assert.Equal(WeaponHash.CarbineRifleMk2, enemy.Weapons.Current);
            Assert.Equal(BlipSprite.Enemy, enemy.AttachedBlip.Sprite);
            Assert.Equal(BlipColor.Red, enemy.AttachedBlip.Color);
            Assert.Equal("Enemy", enemy.AttachedBlip.Name);
            Assert.Equal(AiTeam.Hash, enemy.RelationshipGroup.Hash);
            Assert.Equal(playersTeam.Hash, Player.RelationshipGroup.Hash);
            Assert.Equal(Relationship.Hate, Host.Relationships[(playersTeam.Hash, AiTeam.Hash)]);
            Assert.Equal(Relationship.Hate, Host.Relationships[(AiTeam.Hash, playersTeam.Hash)]);
            Assert.Equal(Player, enemy.CombatTarget);

            // The second enemy comes between 3900 and 4100 ms after the first, so the four-second
            // interval repeats.
            Host.Run(3900);
            Assert.Single(EnemyHandler.Enemies);
            Host.Run(200);
            Assert.Equal(2, EnemyHandler.Enemies.Count);
            // Sixty more seconds would allow fifteen more spawns, but the count stops at eight.
            Host.Run(60000);
            Assert.Equal(8, EnemyHandler.Enemies.Count);

            // Each spawn point takes three spawns in a row; the first three use the first point.
            Vector3[] points = EnemyHandler.Enemies.Select(ped => ped.Position).ToArray();
            Assert.All(points.Take(3), point => Assert.Equal(EnemyHandler.FIB_Building[0], point));
            Assert.All(points.Skip(3).Take(3), point => Assert.Equal(points[3], point));
            Assert.Contains(points[3], EnemyHandler.FIB_Building);
        }

        [Fact]
        public void DeadAndDeletedEnemiesLeaveTheirSlotsAndAJuggernautIsAnnounced()
        {
            Game.Player.Name = "Lester";
            StartHeist();
            // 12100 ms covers three four-second spawns, so there are exactly the three enemies
            // taken below.
            Host.Run(12100);
            Ped dead = EnemyHandler.Enemies[0];
            Ped gone = EnemyHandler.Enemies[1];
            Ped alive = EnemyHandler.Enemies[2];
            Ped juggernaut = World.CreatePed(new Model("u_m_y_juggernaut_01"), new Vector3(0f, 0f, 0f));
            EnemyHandler.Enemies.Add(juggernaut);
            dead.Health = 0;
            gone.Delete();
            // One frame drops both the dead and the deleted enemy and keeps the rest in order; the
            // dead one loses its blip and is handed back to the game, and no kill notice is shown
            // for an ordinary guard.
            Host.Frame();
            Assert.Equal(new[] { alive, juggernaut }, EnemyHandler.Enemies);
            Assert.Null(dead.AttachedBlip);
            Assert.True(dead.IsNoLongerNeeded);
            Assert.DoesNotContain(Shown, line => line.StartsWith("notify:"));

            juggernaut.Health = 0;
            Host.Frame();
            Host.Frame();
            Assert.Contains("notify: ~b~Lester~w~ took out a ~b~Juggernaut.~w~", Shown);
            Assert.False(juggernaut.Exists());

            EnemyHandler.Stop();
            Host.Run(10000);
            Assert.Equal(alive, Assert.Single(EnemyHandler.Enemies));
            EnemyHandler.RemoveEnemies();
            Assert.Empty(EnemyHandler.Enemies);
            Assert.False(alive.Exists());
            Assert.DoesNotContain(Host.Blips, blip => blip.Target == alive.Handle);
        }
    }
}
