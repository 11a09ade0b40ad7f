namespace MyCamera
{
    using Microsoft.Xna.Framework;
    using MyCamera.ViewportAdapters;

    /// <summary>
    /// A 2D camera over the virtual screen of a viewport adapter: its view matrix draws the virtual
    /// screen into the window, and ScreenToWorld maps window points (touches) back onto it.
    /// </summary>
    public class Camera2D : IMovable, IRotatable
    {
        private readonly BoxingViewportAdapter viewportAdapter;

        public Camera2D(BoxingViewportAdapter viewportAdapter)
        {
            this.viewportAdapter = viewportAdapter;
            Zoom = 1f;
            Origin = new Vector2(viewportAdapter.VirtualWidth / 2f, viewportAdapter.VirtualHeight / 2f);
        }

        public Vector2 Position { get; set; }
        public float Rotation { get; set; }
        public float Zoom { get; set; }
        public Vector2 Origin { get; set; }

        public Matrix GetViewMatrix(Vector2 parallaxFactor)
        {
            return Matrix.CreateTranslation(new Vector3(-Position * parallaxFactor, 0f)) *
                   Matrix.CreateTranslation(new Vector3(-Origin, 0f)) *
                   Matrix.CreateRotationZ(Rotation) *
                   Matrix.CreateScale(Zoom, Zoom, 1f) *
                   Matrix.CreateTranslation(new Vector3(Origin, 0f)) *
                   viewportAdapter.GetScaleMatrix();
        }

        public Vector2 ScreenToWorld(Vector2 screenPosition)
        {
            Vector2 inViewport = screenPosition - new Vector2(viewportAdapter.Viewport.X, viewportAdapter.Viewport.Y);
            return Vector2.Transform(inViewport, Matrix.Invert(GetViewMatrix(Vector2.One)));
        }
    }
}
