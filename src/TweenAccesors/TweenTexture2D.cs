/*
 * Holds an image and the transform values that SpriteAccessor reads and writes through the get and
 * set pairs, and draws the image with them. Transparency is folded into the drawing colour. Draw
 * takes one of two paths: the whole texture around its middle, or a sheet frame looked up by name
 * on every draw, with the frame's own angle and centre combined with the tweened values.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;

namespace TweenAccesors
{
    /// <summary>
    /// A texture, or one frame of a sprite sheet named by _imageName, with the position, scale,
    /// rotation and transparency that tweens animate. It is drawn around its centre.
    /// </summary>
    public class TweenTexture2D
    {
        public Texture2D _image;
        public string _imageName;
        Vector2 position, scale;
        /// <summary>
        /// Transparency is not a constructor argument, so it starts fully opaque at 1, while
        /// rotation comes from the caller.
        /// </summary>
        float rotation, transparency = 1f;
        Color color;

        public TweenTexture2D(Texture2D image, Vector2 _position, Vector2 _scale, float _rotation, Color _color, string imageName)
        {
            _image = image;
            position = _position;
            scale = _scale;
            rotation = _rotation;
            color = _color;
            _imageName = imageName;
        }

        public Vector2 getPosition() { return position; }
        public void setPosition(float x, float y) { position = new Vector2(x, y); }
        public Vector2 getScale() { return scale; }
        public void setScale(float x, float y) { scale = new Vector2(x, y); }
        public float getRotation() { return rotation; }
        public void setRotation(float _rotation) { rotation = _rotation; }
        public float getTransparency() { return transparency; }
        public void setTransparency(float _transparency) { transparency = _transparency; }
        /// <summary>
        /// Multiplying a Color by a float scales all four channels, so transparency 0.5 halves each
        /// channel of the tint.
        /// </summary>
        public Color getColor() { return color * transparency; }
        public void SetImage(Texture2D image) { _image = image; }
        public void SetImagename(string imageName) { _imageName = imageName; }

        public void Draw(SpriteBatch spriteBatch)
        {
            // A null or empty name means _image is a single picture, not a sprite sheet.
            if (string.IsNullOrEmpty(_imageName))
            {
                // The origin uses integer division, so a 65-pixel-wide image gets origin x 32, not
                // 32.5.
                spriteBatch.Draw(_image, position, null, getColor(), rotation, new Vector2(_image.Width / 2, _image.Height / 2), scale, SpriteEffects.None, 0f);
            }
            else
            {
                SpriteReader.SpriteFrame frame = GamePlay.Instance._sprites[_imageName];
                // The frame angle of −π/2 for a rotated frame turns it upright before the tween's
                // rotation is added, and frame.center puts the frame's middle at position.
                spriteBatch.Draw(_image, position, frame._source, getColor(), frame.angle + rotation, frame.center, scale, SpriteEffects.None, 0f);
            }
        }
    }
}
