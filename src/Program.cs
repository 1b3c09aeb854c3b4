/*
 * Runs a windowed UI app whose single added state draws a plain rectangle, a textured one and a
 * 3D-rotated textured one every frame. Main builds and runs NextOS, whose CreateStates registers
 * Background and whose Start then starts it by name and calls SetMat. Mouse movement writes the
 * shared static rotation GRot, which Background reads when it renders. A left click sends the log
 * to the console, and a right click ends the process.
 */
using System;
using NextUI;
using NextCore;
using NextDraw;
using System.Windows.Forms;
using System.Drawing;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK;
using OpenTK.Input;

namespace NextOS
{
    //Class description:
    //Program: Main class
    //Background: Background state

    class Program
    {
        static void Main(string[] args)
        {
            new NextOS().Run();
        }

        public class Background : NextState
        {
            public Tex2D tex1 = null;
            /// <summary>
            /// Static so the app's mouse handler can set it without a reference to the state
            /// instance.
            /// </summary>
            public static Vector3 GRot = Vector3.Zero;
            public Background() : base("BackgroundThread", true, 40)
            {
                tex1 = new Tex2D("dat/ui/themes/coldblue/butform.png");
            }

            public override void OnUpdate()
            {
                base.OnUpdate();
            }

            public override void OnRender()
            {
                Draw.Rect(20, 20, 200, 200);
                Draw.Rect(20, 300, 200, 200, tex1);
                Draw.Rect3D(300, 20, 200, 200, GRot, tex1);
            }
        }

        public class NextOS : UIApp
        {
            public NextOS() : base("Next OperatingSystem Alpha One", false)
            {
                NextApp.Log.Log(LogType.EDBG, "Started OS..", "", this, DateTime.Now);
            }

            public override void Render()
            {

            }

            public override void CreateStates()
            {
                base.CreateStates();
                AddState(new Background());
                NextApp.Log.Log(LogType.EDBG, "Created initial states", "", this, DateTime.Now);
            }

            public override void Start()
            {
                // This name matches the one Background passes to its base constructor.
                this.StartState("BackgroundThread");
                NextApp.Log.Log(LogType.EDBG, "Started initial states", "", this, DateTime.Now);

                SetMat();
            }

            public override void OnMouseDown(Point pos, MouseKey key)
            {
                if (key == MouseKey.LMB)
                {
                    NextApp.Log.ToConsole();
                }

                if (key == MouseKey.RMB)
                {
                    Environment.Exit(1);
                }
            }

            public override void OnMouse(Point pos, int xd, int yd)
            {
                // Maps the cursor onto the X and Z components, so the cursor at (100, 50) gives a
                // rotation of (100, 0, 50).
                Background.GRot = new Vector3(pos.X, 0, pos.Y);
            }
        }
    }
}
