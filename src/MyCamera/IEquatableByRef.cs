/*
 * Generic interface for comparing equality against another T passed by reference.
 */
namespace MyCamera
{
    public interface IEquatableByRef<T>
    {
        bool Equals(ref T other);
    }
}
