namespace MyCamera.ViewportAdapters
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Keeps a fixed virtual screen (480x800 for the game) at its aspect ratio in any window:
    /// the viewport is scaled to fit and centred, with black bars above and below (letterbox)
    /// or at the sides (pillarbox).
    /// </summary>
    public class BoxingViewportAdapter
    {
        private readonly GameWindow window;
        private readonly GraphicsDevice graphicsDevice;

        public BoxingViewportAdapter(GameWindow window, GraphicsDevice graphicsDevice, int virtualWidth, int virtualHeight)
        {
            this.window = window;
            this.graphicsDevice = graphicsDevice;
            VirtualWidth = virtualWidth;
            VirtualHeight = virtualHeight;
            window.ClientSizeChanged += (sender, args) => Reset();
            graphicsDevice.DeviceReset += (sender, args) => Reset();
        }

        public int VirtualWidth { get; }
        public int VirtualHeight { get; }
        public BoxingMode BoxingMode { get; private set; }
        public Viewport Viewport { get; private set; }

        public Matrix GetScaleMatrix()
        {
            return Matrix.CreateScale(Viewport.Width / (float)VirtualWidth, Viewport.Height / (float)VirtualHeight, 1f);
        }

        /// <summary>Fits the virtual screen into the window's back buffer.</summary>
        public void Reset()
        {
            PresentationParameters backBuffer = graphicsDevice.PresentationParameters;
            Reset(backBuffer.BackBufferWidth, backBuffer.BackBufferHeight);
            graphicsDevice.Viewport = Viewport;
        }

        public void Reset(int windowWidth, int windowHeight)
        {
            float scale = Math.Min(windowWidth / (float)VirtualWidth, windowHeight / (float)VirtualHeight);
            int width = (int)(VirtualWidth * scale + 0.5f);
            int height = (int)(VirtualHeight * scale + 0.5f);
            BoxingMode = height < windowHeight ? BoxingMode.Letterbox : width < windowWidth ? BoxingMode.Pillarbox : BoxingMode.None;
            Viewport = new Viewport((windowWidth - width) / 2, (windowHeight - height) / 2, width, height);
        }
    }
}
