/*
 * Interface for objects exposing a readable and writable float Rotation.
 */
namespace MyCamera
{
    public interface IRotatable
    {
        float Rotation { get; set; }
    }
}
