/*
 * Builds the program's window and checks that its first state runs only after Start. It then
 * checks the drawn pixel colours, the background rotation set by the mouse, and the logged console
 * output.
 */
using System.Drawing;
using NextOS;
using OpenTK.Graphics.OpenGL;
using static Xunit.Assert;

public class NextOSTest
{
    [Xunit.Fact]
    public void StartsDrawsAndAnswersTheMouse()
    {
        var os = new Program.NextOS();
        os.CreateStates();
        os.StartState("None");
        False(os.States[0].Running);
        os.Start();
        True(os.States[0].Running);
        os.States[0].OnRender();
        var px = new int[301];
        // Reads a one-pixel column upward from window point (100, 200), so px[300] is the pixel at
        // y=500. On little-endian machines each int's BGRA bytes match the ToArgb layout.
        GL.ReadPixels(100, 200, 1, 301, PixelFormat.Bgra, PixelType.UnsignedByte, px);
        Equal(Color.White.ToArgb(), px[300]);
        Equal(Color.FromArgb(51, 102, 153).ToArgb(), px[0]);
        os.OnMouse(new Point(30, 40), 0, 0);
        Equal(new OpenTK.Vector3(30, 0, 40), Program.Background.GRot);
        var console = new System.IO.StringWriter();
        // Output is redirected before the click so the expected log lines are captured.
        System.Console.SetOut(console);
        os.OnMouseDown(Point.Empty, NextUI.MouseKey.LMB);
        Matches("(?s)Started OS.*Created initial.*Started initial", console.ToString());
    }
}
