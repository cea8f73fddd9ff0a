// The developer and art tools, whose hosts (SRDebugger's panel, the test scenes) are not part of this project: does
// the host's part for each and prints what their own code did.
//   SROptions               sets each option as the panel does (the toggle, the two buttons) and reads it back
//   ForTestLinkSDK          on an object, its IMGUI buttons tapped with the pointer; prints the Link SDK's answers
//   Art_Test_Camera_Control on a camera, the pointer dragged with button 0 held, then the Horizontal axis held
using System;
using System.Text;
using UnityEngine;

namespace DevTools
{
    public class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            Options();
            LinkTestScreen();
            CameraControl();
            return 0;
        }

        /// <summary>SRDebugger's panel: a toggle sets UseUnityLogger, a button calls each method, and the panel shows
        /// Flags again when PropertyChanged names it.</summary>
        static void Options()
        {
            Console.WriteLine("== SROptions");
            SROptions options = SROptions.Current;
            options.PropertyChanged += (sender, name) => Console.WriteLine("  PropertyChanged " + name + ": " + options.Flags);
            foreach (bool value in new[] { false, true })
            {
                options.UseUnityLogger = value;
                Console.WriteLine("  UseUnityLogger = " + value + ": reads " + options.UseUnityLogger + ", TriLogger.IsUnityLogger " + TriLogger.IsUnityLogger);
            }
            Console.WriteLine("  Flags: " + options.Flags);
            Console.WriteLine("  EnableTutorialFlags");
            options.EnableTutorialFlags();
            Console.WriteLine("  ResetTutorialFlags");
            options.ResetTutorialFlags();
        }

        /// <summary>The Link SDK's test screen: its buttons are 300 by 100 at 20 + 120 * row from the top, in two columns
        /// (x 20 and 340); each is tapped at its centre and the SDK's answers, which it logs, are printed.</summary>
        static void LinkTestScreen()
        {
            Console.WriteLine("== ForTestLinkSDK");
            Application.logMessageReceived += (condition, stackTrace, type) =>
            {
                if (condition.StartsWith("[Link]"))
                    Console.WriteLine("    " + condition);
            };
            GameObject screen = new GameObject("ForTestLinkSDK");
            screen.AddComponent<ForTestLinkSDK>();
            EngineLoop.Step();
            Console.WriteLine("  Start: LinkSystem initialized " + LinkSystem.IsInitialized + ", debug " + LinkSystem.DebugEnabled);
            Tap("Request LinkAuthToken", 0, 0);
            Tap("Check Connect SNS", 0, 4);
            Tap("Connect SNS", 0, 1);
            Tap("Check Connect SNS", 0, 4);
            Tap("Purchase:CheckSetting", 1, 1);
            Tap("Purchase:InputAge", 1, 3);
            Tap("Purchase:BuyItem1", 1, 4);
            Tap("Purchase:Restore", 1, 6);
            Tap("Fetch Items", 1, 7);
            Tap("Delete LAT Client & Server", 0, 5);
            Tap("Check Connect SNS", 0, 4);
            UnityEngine.Object.Destroy(screen);
            EngineLoop.Step();
        }

        static void Tap(string label, int column, int row)
        {
            Vector3 at = new Vector3(20 + 320 * column + 150, Screen.height - (20 + 120 * row + 50), 0);
            Console.WriteLine("  tap " + label + " at " + at);
            Input.SetMousePosition(at);
            Input.SetMouseButton(0, true);
            EngineLoop.Step();
            Input.SetMouseButton(0, false);
            // The release clicks the button; the SDK answers on the next frame.
            EngineLoop.Step();
            EngineLoop.Step();
        }

        /// <summary>A camera with Art_Test_Camera_Control: a drag of the pointer turns it, then the Horizontal axis.</summary>
        static void CameraControl()
        {
            Console.WriteLine("== Art_Test_Camera_Control");
            GameObject camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<Art_Test_Camera_Control>();
            EngineLoop.Step();
            Console.WriteLine("  at the start: " + camera.transform.eulerAngles);
            Vector3 pointer = new Vector3(360, 640, 0);
            Input.SetMousePosition(pointer);
            Input.SetMouseButton(0, true);
            EngineLoop.Step();
            for (int i = 0; i < 5; i++)
            {
                pointer += new Vector3(10, 4, 0);
                Input.SetMousePosition(pointer);
                EngineLoop.Step();
            }
            Input.SetMouseButton(0, false);
            EngineLoop.Step();
            Console.WriteLine("  dragged by (50, 20) with button 0 held: " + camera.transform.eulerAngles);
            Input.SetAxis("Horizontal", 1f);
            for (int i = 0; i < 30; i++)
                EngineLoop.Step();
            Input.SetAxis("Horizontal", 0f);
            Console.WriteLine("  Horizontal axis held at 1 for 30 frames: " + camera.transform.eulerAngles);
        }
    }
}
