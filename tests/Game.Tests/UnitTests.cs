using Microsoft.Xna.Framework;
using SpriteReader;
using TweenAccesors;
using TweenEngine;
using Xunit;

namespace Game.Tests
{
    public class TweenTests
    {
        static TweenTests()
        {
            Tween.registerAccessor(typeof(TweenObject), new Vector2Accessor());
            Tween.registerAccessor(typeof(TweenTexture2D), new SpriteAccessor());
        }

        [Fact]
        public void A_sequence_and_a_parallel_timeline_end_exactly_on_their_targets_after_their_delays()
        {
            var manager = new TweenManager();
            var a = new TweenObject { Location = new Vector2(-240, 0) };
            var b = new TweenTexture2D(null, new Vector2(0, 0), new Vector2(0, 0), 0, Color.White, "");
            Timeline.createSequence()
                .push(Tween.to(a, 0, 0.5f).targetRelative(240).ease(TweenEquations.easeOutElastic))
                .push(Tween.to(a, 1, 0.5f).target(7).ease(TweenEquations.easeOutBack))
                .Delay(0.25f)
                .start(manager);
            Timeline.createParallel()
                .beginParallel()
                .push(Tween.to(b, 1, 0.3f).target(53, 71).ease(TweenEquations.easeInBack))
                .push(Tween.to(b, 3, 0.6f).target(0.6f, 0.6f).ease(TweenEquations.easeNone).Delay(0.2f))
                .end()
                .start(manager);

            manager.update(0.2f);
            Assert.Equal(new Vector2(-240, 0), a.Location);
            Assert.Equal(Vector2.Zero, b.getScale());
            for (int i = 0; i < 40; i++)
                manager.update(1 / 30f);
            Assert.Equal(new Vector2(0, 7), a.Location);
            Assert.Equal(new Vector2(53, 71), b.getPosition());
            Assert.Equal(new Vector2(0.6f, 0.6f), b.getScale());
        }
    }

    public class SpriteFrameTests
    {
        [Fact]
        public void A_rotated_frame_is_turned_back_upright_around_its_centre()
        {
            var frame = new SpriteFrame("{{10,20},{30,40}}", true, false);
            Assert.Equal(new Rectangle(10, 20, 40, 30), frame._source);
            Assert.Equal(-MathHelper.PiOver2, frame.angle);
            Assert.Equal(new Vector2(20, 15), frame.center);
            Assert.Equal(0f, new SpriteFrame("{{1,2},{3,4}}", false, false).angle);
        }
    }
}
