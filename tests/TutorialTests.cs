/*
 * Walks the first-play tutorial from an empty save: the highlight follows Guide.Instance._target
 * from the buy button to the merge target and then the drag target, and MergeGuide and DeagGuide
 * are written as each step completes. The other two tests start from saves taken mid-tutorial to
 * check that the matching guide comes back.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        const string Guides = "CanvasTop/GuideManager";

        [Fact]
        public void TheGuidesLeadFromBuyingToMergingToAPlatformWhereTheTutorialEnds()
        {
            var game = new Game();
            game.Do("wait 1");
            Assert.True(game.Active("CanvasTop/highlight/guide"));
            Assert.True(game.Active(Guides + "/buyFinger"));
            Assert.Same(GuideManager.Instance.buyRect, Guide.Instance._target);
            Assert.Equal(GuideManager.Instance.buyRect.position, game.Find("CanvasTop/highlight/guide").transform.position);
            // The brick parent stays at y 0 during the tutorial and sits below -0.3 once it ends.
            Assert.Equal(0, BrickGenerate.Instance.parent.position.y);

            // One buy is not enough, and the buy finger stays until the second buy gives two tanks
            // to merge.
            game.Do("click CanvasTop/ShootShop/buy", "wait 0.3");
            Assert.True(game.Active(Guides + "/buyFinger"));
            game.Do("click CanvasTop/ShootShop/buy", "wait 0.5");
            Assert.False(game.Active(Guides + "/buyFinger"));
            Assert.True(game.Active(Guides + "/mergeFinger"));
            Assert.Same(GuideManager.Instance.mergeRect, Guide.Instance._target);

            game.Do("drag Canvas/plantform1 Canvas/plantform0", "wait 1");
            Assert.Equal(1, PlayerPrefs.GetInt("MergeGuide"));
            Assert.True(game.Active(Guides + "/dragFinger"));
            Assert.Same(GuideManager.Instance.dragRect, Guide.Instance._target);

            // The merge popup is closed before the final drag onto plantform12.
            game.Do("wait 2.5", "click CanvasTop/MergePop(Clone)/close/back", "wait 0.5", "drag Canvas/plantform0 Canvas/plantform12", "wait 2");
            Assert.Equal(1, PlayerPrefs.GetInt("DeagGuide"));
            Assert.False(game.Active("CanvasTop/highlight/guide"));
            Assert.False(game.Active(Guides + "/dragFinger"));
            Assert.True(BrickGenerate.Instance.parent.position.y < -0.3f);
            // The level-mode tip is hidden when the tutorial ends and appears only after 20 more
            // seconds.
            Assert.False(game.Active("CanvasTop/levelMode/tip"));
            game.Do("wait 20");
            Assert.True(game.Active("CanvasTop/levelMode/tip"));
        }

        [Fact]
        public void ASaveBetweenBuyAndMergeComesBackToTheMergeGuide()
        {
            // A BuyGuide of 2 alone skips the buy finger.
            var game = new Game(new System.Collections.Generic.Dictionary<string, object> { ["BuyGuide"] = 2 });
            game.Do("wait 1");
            Assert.True(game.Active(Guides + "/mergeFinger"));
            Assert.False(game.Active(Guides + "/buyFinger"));
        }

        [Fact]
        public void ASaveBetweenMergeAndTheFirstDropShowsTheDragGuideAtTheNextDrag()
        {
            var prefs = Game.Played(("plantform0", 1), ("plantform1", 1));
            // Removing DeagGuide leaves a save that is past merging but before the first drop.
            prefs.Remove("DeagGuide");
            var game = new Game(prefs);
            game.Do("wait 1", "drag Canvas/plantform0 Canvas/plantform5", "wait 1");
            Assert.True(game.Active(Guides + "/dragFinger"));
            Assert.Same(GuideManager.Instance.dragRect, Guide.Instance._target);

            game.Do("drag Canvas/plantform5 Canvas/plantform12", "wait 2");
            Assert.Equal(1, PlayerPrefs.GetInt("DeagGuide"));
            Assert.False(game.Active(Guides + "/dragFinger"));
            Assert.True(BrickGenerate.Instance.parent.position.y < -0.3f);
        }
    }
}
