/*
 * Interface for objects exposing a readable and writable Vector2 Position.
 */
namespace MyCamera
{
    using Microsoft.Xna.Framework;

    public interface IMovable
    {
        Vector2 Position { get; set; }
    }
}
