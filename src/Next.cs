/*
 * Keeps a list of log lines, runs named states on their own threads, and provides a window that
 * draws them, plus helpers for textures and quads. When the window loads, CreateStates runs before
 * Start. A started state calls OnUpdate on its own thread. On the window's thread, OnRenderFrame
 * calls OnRender for every running state and then the window's Render. The drawing helpers expect
 * SetMat's top-left pixel projection and a current GL context.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using NextCore;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace NextCore
{
    public enum LogType { EDBG }

    public class NextLog : List<string>
    {
        /// <summary>
        /// Each entry is added as "time type from: text info", and ToConsole prints the entries in
        /// the order they were added.
        /// </summary>
        public void Log(LogType type, string text, string info, object from, DateTime time) => Add($"{time} {type} {from}: {text} {info}");
        public void ToConsole() => ForEach(Console.WriteLine);
    }

    public static class NextApp
    {
        public static NextLog Log = new NextLog();
    }

    public class NextState
    {
        public string Name;
        Thread thread;

        public NextState(string name, bool background, int wait)
        {
            Name = name;
            // The loop calls OnUpdate, then sleeps for wait milliseconds, and never exits. Once
            // started, a state stays Running unless OnUpdate throws.
            thread = new Thread(() =>
            {
                for (; ; Thread.Sleep(wait))
                {
                    OnUpdate();
                }
            }) { IsBackground = background };
        }

        public bool Running => thread.IsAlive;
        /// <summary>
        /// Thread.Start throws if the state has already been started.
        /// </summary>
        public void Start() => thread.Start();
        public virtual void OnUpdate() { }
        public virtual void OnRender() { }
    }
}

namespace NextUI
{
    public enum MouseKey { LMB, MMB, RMB }

    public class UIApp : GameWindow
    {
        public List<NextState> States = new List<NextState>();

        public UIApp(string title, bool fullscreen)
            : base(800, 600, OpenTK.Graphics.GraphicsMode.Default, title, fullscreen ? GameWindowFlags.Fullscreen : 0)
        {
            // The Load handlers run in the order they were added, so the states exist before Start
            // tries to start them.
            Load += (s, e) => CreateStates();
            Load += (s, e) => Start();
            // The cast maps buttons by numeric value, so MouseKey must keep the order Left,
            // Middle, Right.
            MouseDown += (s, e) => OnMouseDown(e.Position, (MouseKey)e.Button);
            MouseMove += (s, e) => OnMouse(e.Position, e.XDelta, e.YDelta);
        }

        public virtual void CreateStates() { }
        public virtual void Start() { }
        public virtual void Render() { }
        public virtual void OnMouseDown(Point pos, MouseKey key) { }
        public virtual void OnMouse(Point pos, int xd, int yd) { }
        public void AddState(NextState state) => States.Add(state);
        /// <summary>
        /// Starts the first state with this name; a name that matches no state does nothing.
        /// </summary>
        public void StartState(string name) => States.Find(s => s.Name == name)?.Start();

        public void SetMat()
        {
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            // Bottom is Height and top is 0, so y grows downward from the top-left corner. The
            // ±1000 depth range keeps rotated quads within that depth from being clipped.
            GL.Ortho(0, Width, Height, 0, -1000, 1000);
            GL.MatrixMode(MatrixMode.Modelview);
        }

        protected override void OnRenderFrame(FrameEventArgs e)
        {
            GL.Clear(ClearBufferMask.ColorBufferBit);
            States.FindAll(s => s.Running).ForEach(s => s.OnRender());
            Render();
            SwapBuffers();
        }
    }
}

namespace NextDraw
{
    public class Tex2D
    {
        /// <summary>
        /// A GL context must be current when a Tex2D is constructed, because GenTexture runs in
        /// this field initializer.
        /// </summary>
        public int ID = GL.GenTexture();

        public Tex2D(string path)
        {
            var bmp = new Bitmap(path);
            var data = bmp.LockBits(new Rectangle(Point.Empty, bmp.Size), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            GL.BindTexture(TextureTarget.Texture2D, ID);
            // Format32bppArgb keeps bytes in memory as blue, green, red, alpha, which is why Bgra
            // is passed here.
            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, bmp.Width, bmp.Height, 0, PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);
            GL.GenerateMipmap(GenerateMipmapTarget.Texture2D);
            bmp.UnlockBits(data);
        }
    }

    public static class Draw
    {
        public static void Rect(int x, int y, int w, int h, Tex2D tex = null)
        {
            if (tex != null)
            {
                GL.Enable(EnableCap.Texture2D);
                GL.BindTexture(TextureTarget.Texture2D, tex.ID);
            }
            GL.Begin(PrimitiveType.Quads);
            for (int i = 0; i < 4; i++)
            {
                // For i = 0..3, (u, v) is (0,0), (1,0), (1,1), (0,1). This walks the corners in
                // order, so the quad does not cross itself. The same u and v scale w and h to
                // place each vertex.
                int u = i % 3 > 0 ? 1 : 0, v = i / 2;
                GL.TexCoord2(u, v);
                GL.Vertex2(x + u * w, y + v * h);
            }
            GL.End();
            // Texturing is turned off every time, so later draws without a texture are not
            // textured.
            GL.Disable(EnableCap.Texture2D);
        }

        public static void Rect3D(int x, int y, int w, int h, Vector3 rot, Tex2D tex)
        {
            GL.PushMatrix();
            // Moves the origin to the centre so the rotation turns about it. Integer halves still
            // line up: for w=5 the shift is 2 and the quad spans -2 to 3.
            GL.Translate(x + w / 2, y + h / 2, 0);
            // Fixed-function rotations act on vertices in reverse order, so Z is applied first,
            // then Y, then X.
            GL.Rotate(rot.X, 1, 0, 0);
            GL.Rotate(rot.Y, 0, 1, 0);
            GL.Rotate(rot.Z, 0, 0, 1);
            Rect(-w / 2, -h / 2, w, h, tex);
            GL.PopMatrix();
        }
    }
}
