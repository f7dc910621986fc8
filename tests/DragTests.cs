/*
 * Checks dragging tanks between the platform slots of the main scene. It covers moving onto an
 * empty slot, swapping with a different level, merging two of the same level, and dropping back
 * home. Slots are read through Plantform.Instance.plantforms_go, where a null entry means empty.
 * Each tank's ShootBall gives its level and whether it fires.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DragTests
    {
        static Transform At(int slot) => Plantform.Instance.plantforms_go[slot];
        static ShootBall Gun(int slot) => At(slot).Find("RealTank").GetComponent<ShootBall>();

        [Fact]
        public void DraggingMovesOntoEmptySlotsAndPlatformsSwapsAndMerges()
        {
            // Levels 1, 1 and 3 in slots 0, 1 and 2 give one pair to merge and one different tank
            // to swap with.
            var game = new Game(Game.Played(("plantform0", 1), ("plantform1", 1), ("plantform2", 3)));
            game.Do("wait 0.5");

            // Slot 5 takes the tank but does not make it fire. Slot 10 does, and its turret turns
            // away from straight up.
            game.Do("drag Canvas/plantform2 Canvas/plantform5");
            Assert.Null(At(2));
            Assert.Equal(3, Gun(5).fortLv);
            Assert.False(Gun(5).shootSwitch);

            game.Do("drag Canvas/plantform5 Canvas/plantform10", "wait 1");
            Assert.True(Gun(10).shootSwitch);
            Assert.NotEmpty(GameObject.Find("BallParent").transform.Cast<Transform>());
            Assert.NotEqual(Vector3.up, At(10).up);

            // Different levels swap: the level-1 tank lands on slot 10, and the level-3 tank goes
            // to slot 0, where it stops firing.
            game.Do("drag Canvas/plantform0 Canvas/plantform10", "wait 0.5");
            Assert.Equal(1, Gun(10).fortLv);
            Assert.Equal(3, Gun(0).fortLv);
            Assert.False(Gun(0).shootSwitch);

            // Two level-1 tanks merge into a level 2 in slot 10 and slot 1 is emptied. The merge
            // raises the saved best level, pauses the game under the merge popup and saves the
            // slot's new level.
            game.Do("drag Canvas/plantform1 Canvas/plantform10", "wait 1");
            Assert.Null(At(1));
            Assert.Equal(2, Gun(10).fortLv);
            Assert.Equal(2, PlayerPrefs.GetInt("maxFortLv"));
            Assert.Contains("log: UnlockFort2", game.Log);
            Assert.Contains("log: update_maxlevel_fort&maxlevel_fort|2", game.Log);
            Assert.True(game.Active("CanvasTop/MergePop(Clone)"));
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(2, PlayerPrefs.GetInt("plantform10"));
        }

        [Fact]
        public void ATankBeingMergedCantBeDraggedAway()
        {
            var game = new Game(Game.Played(("plantform0", 1), ("plantform1", 1), ("plantform2", 3)));
            // The second drag comes while slot 1 is still merging and is refused. Slot 1 is left
            // at level 2 and slot 2 at level 3.
            game.Do("wait 0.5", "drag Canvas/plantform0 Canvas/plantform1", "drag Canvas/plantform1 Canvas/plantform2", "wait 1");
            Assert.Null(At(0));
            Assert.Equal(2, Gun(1).fortLv);
            Assert.Equal(3, Gun(2).fortLv);
        }

        [Fact]
        public void ADropOnNothingOrOnItsOwnSlotPutsTheTankBack()
        {
            var game = new Game(Game.Played(("plantform0", 1)));
            game.Do("wait 0.5");
            var home = At(0).position;
            // A drop on something that is not a slot returns the tank home and leaves the slot
            // state at 0.
            game.Do("drag Canvas/plantform0 CanvasTop/gold");
            Assert.Equal(home, At(0).position);
            Assert.Equal(0, Plantform.Instance.goState[0]);

            game.Do("drag Canvas/plantform0 Canvas/plantform0");
            Assert.Equal(home, At(0).position);
            Assert.Equal(1, Gun(0).fortLv);
        }
    }
}
