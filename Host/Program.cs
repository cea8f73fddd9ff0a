// The start: does the engine's part and no more. It builds the scene's objects ("UI Root(2D)" with its camera
// and back-key listener, "ArtParams", and the object carrying GameMainObject), runs frames at 30 a simulated
// second, and stands in for the touch screen and the renderer with commands read from standard input:
//   tap PATH         clicks the object at PATH (below "UI Root(2D)", or a full path from a scene root; NAME[N] in
//                    it is the N-th, from 0, of the children named NAME, and a plain NAME the shown one of them); an
//                    object of the world with a collider is touched (the pointer at its screen point, button 0 down
//                    for a frame)
//   hold PATH        presses it for a second and a half (a long press), then lifts: the click follows
//   type PATH TEXT   fills the UIInput at PATH with TEXT and submits it
//   slide PATH VALUE puts the finger down on the slider at PATH, VALUE (0 to 1) of the way across it, and lifts it
//   wait N           runs N frames
//   pause, resume    the home button: the game is paused (OnApplicationPause(true), no frames run) and resumed
//   screen           prints the objects shown below "UI Root(2D)" with their label texts (and sliders' values, sprites' names)
//   quit             ends the program
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Host
{
    public class Program
    {
        public const string UIRootName = "UI Root(2D)";
        const int UILayer = 5;
        const string ArtParamsPath = "Scene/ArtParams";

        readonly TextWriter m_out;
        readonly int m_frameMillis;
        bool m_paused;

        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            Program host = new Program(Console.Out, 1000 / EngineLoop.FramesPerSecond);
            host.Start();
            return host.Run(Console.In, true);
        }

        /// <param name="frameMillis">real milliseconds a frame takes at least (0: as fast as it runs)</param>
        public Program(TextWriter output, int frameMillis)
        {
            m_out = output;
            m_frameMillis = frameMillis;
        }

        /// <summary>Builds the scene: the UI root (with its camera and the hidden back-key listener), the art
        /// parameters and the object that carries GameMainObject.</summary>
        public void Start()
        {
            // Loads the game's assembly, whose components the scene's view files name.
            Type type = Type.GetType("GameMainObject, LANRIVEX");
            GameObject root = new GameObject(UIRootName);
            root.layer = UILayer;
            GameObject camera = new GameObject("UICamera");
            camera.layer = UILayer;
            camera.transform.parent = root.transform;
            // NGUI's camera: orthographic, one unit a pixel (UIRoot's scale), seeing the UI layer alone.
            Camera uiCamera = camera.AddComponent<Camera>();
            uiCamera.orthographic = true;
            uiCamera.orthographicSize = Screen.height / 2f;
            uiCamera.cullingMask = 1 << UILayer;
            camera.AddComponent<UICamera>();
            GameObject backListener = new GameObject("HiddenBackEventListener");
            backListener.layer = UILayer;
            backListener.transform.parent = root.transform;
            backListener.AddComponent<UIWidget>();
            backListener.AddComponent<BoxCollider>();
            if (type != null)
            {
                // The scene's art parameters (named colours...), kept as a view file.
                GameObject artParams = Resources.Load(ArtParamsPath) as GameObject;
                if (artParams != null)
                    UnityEngine.Object.Instantiate(artParams).name = artParams.name;
            }
            GameObject main = new GameObject("GameMainObject");
            if (type == null)
                m_out.WriteLine("GameMainObject is not in the build yet: only the empty scene runs.");
            else
                main.AddComponent(type);
        }

        /// <summary>Runs frames and the commands read from <paramref name="input"/> until quit or its end.
        /// Frames go on while a person types (<paramref name="background"/>); a script's commands run one
        /// after another, and only wait lets frames pass.</summary>
        public int Run(TextReader input, bool background)
        {
            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            while (true)
            {
                string line;
                if (background)
                {
                    if (!lines.TryTake(out line))
                    {
                        if (lines.IsCompleted)
                            return 0;
                        Frame();
                        continue;
                    }
                }
                else if (!lines.TryTake(out line, Timeout.Infinite))
                {
                    return 0;
                }
                if (!Execute(line.Trim()))
                    return 0;
                if (Application.isQuitting)
                    return 0;
            }
        }

        void Frame()
        {
            DateTime start = DateTime.UtcNow;
            if (!m_paused)
                EngineLoop.Step();
            int rest = m_frameMillis - (int)(DateTime.UtcNow - start).TotalMilliseconds;
            if (rest > 0)
                Thread.Sleep(rest);
        }

        /// <summary>Runs one command; false when it is quit.</summary>
        public bool Execute(string line)
        {
            if (line.Length == 0 || line.StartsWith("#"))
                return true;
            string[] parts = line.Split(new[] { ' ' }, 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "quit":
                    return false;
                case "wait":
                    int frames;
                    if (!int.TryParse(arg, out frames))
                        frames = 1;
                    for (int i = 0; i < frames && !Application.isQuitting; i++)
                        Frame();
                    break;
                case "tap":
                    Tap(arg);
                    break;
                case "hold":
                    Hold(arg);
                    break;
                case "type":
                    TypeText(arg);
                    break;
                case "slide":
                    Slide(arg);
                    break;
                case "screen":
                    PrintScreen();
                    break;
                case "pause":
                case "resume":
                    m_paused = parts[0] == "pause";
                    EngineLoop.SendApplicationPause(m_paused);
                    break;
                default:
                    m_out.WriteLine("commands: tap PATH | hold PATH | type PATH TEXT | slide PATH VALUE | wait N | pause | resume | screen | quit");
                    break;
            }
            m_out.Flush();
            return true;
        }

        static GameObject Find(string path)
        {
            GameObject root = GameObject.Find(UIRootName);
            if (root != null)
            {
                Transform t = FindIndexed(root.transform, path.Trim('/'));
                if (t != null)
                    return t.gameObject;
            }
            // A full path from a scene root, its NAME[N] parts as below the UI root.
            string[] parts = path.Trim('/').Split(new char[] { '/' }, 2);
            GameObject top = GameObject.Find("/" + parts[0]);
            if (top == null || parts.Length == 1)
                return top;
            Transform found = FindIndexed(top.transform, parts[1]);
            return found != null ? found.gameObject : null;
        }

        /// <summary>A path whose part NAME[N] is the N-th (from 0) of the children named NAME, as in a list of clones; of
        /// several children of a plain NAME, the shown one (as a finger finds it), else the first.</summary>
        static Transform FindIndexed(Transform t, string path)
        {
            foreach (string part in path.Split('/'))
            {
                int open = part.LastIndexOf('[');
                int index;
                if (!part.EndsWith("]") || open < 0 || !int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index))
                {
                    Transform found = t.Find(part);
                    foreach (Transform child in t)
                    {
                        if (child != null && child.name == part && child.gameObject.activeInHierarchy)
                        {
                            found = child;
                            break;
                        }
                    }
                    t = found;
                }
                else
                {
                    Transform found = null;
                    foreach (Transform child in t)
                    {
                        if (child != null && child.name == part.Substring(0, open) && index-- == 0)
                        {
                            found = child;
                            break;
                        }
                    }
                    t = found;
                }
                if (t == null)
                    return null;
            }
            return t;
        }

        void Tap(string path)
        {
            GameObject go = Find(path);
            if (go == null || !go.activeInHierarchy)
            {
                m_out.WriteLine("tap: no active object at " + path);
                return;
            }
            Collider collider = go.GetComponent<Collider>();
            GameObject root = GameObject.Find(UIRootName);
            if (collider != null && (root == null || !go.transform.IsChildOf(root.transform)))
            {
                Touch(path, collider);
                return;
            }
            // What the touch screen does through NGUI's UICamera: press, release, click.
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>A touch of an object of the world (outside the UI root): the pointer at its screen point through
        /// the first camera that sees its layer, button 0 down for a frame, then up.</summary>
        void Touch(string path, Collider collider)
        {
            foreach (Camera camera in Camera.allCameras)
            {
                if ((camera.cullingMask & (1 << collider.gameObject.layer)) == 0)
                    continue;
                Vector3 point = camera.WorldToScreenPoint(collider.bounds.center);
                if (point.z <= 0f || point.x < 0f || point.x > Screen.width || point.y < 0f || point.y > Screen.height)
                {
                    m_out.WriteLine("tap: " + path + " is off the screen");
                    return;
                }
                Input.SetMousePosition(point);
                Input.SetMouseButton(0, true);
                Frame();
                Input.SetMouseButton(0, false);
                Frame();
                return;
            }
            m_out.WriteLine("tap: no camera sees " + path);
        }

        /// <summary>
        /// A long press: the finger on the object (over its collider's centre, as the event camera sees it) for
        /// a second and a half, then lifted; NGUI then sends the click too.
        /// </summary>
        void Hold(string path)
        {
            GameObject go = Find(path);
            if (go == null || !go.activeInHierarchy)
            {
                m_out.WriteLine("hold: no active object at " + path);
                return;
            }
            Collider collider = go.GetComponent<Collider>();
            if (collider != null && UICamera.currentCamera != null)
                Input.SetMousePosition(UICamera.currentCamera.WorldToScreenPoint(collider.bounds.center));
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            for (int i = 0; i < 45 && !Application.isQuitting; i++)
                Frame();
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>A finger put down on a slider at VALUE (0 to 1) of the way across it, from its bottom left to its top
        /// right corner, and lifted: NGUI's slider takes the value there.</summary>
        void Slide(string arg)
        {
            int space = arg.LastIndexOf(' ');
            string path = space < 0 ? arg : arg.Substring(0, space);
            GameObject go = Find(path);
            UIWidget widget = go == null ? null : go.GetComponent<UIWidget>();
            float value;
            if (widget == null || !go.activeInHierarchy || UICamera.currentCamera == null
                || !float.TryParse(arg.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                m_out.WriteLine("slide: no active slider at " + path + " or no VALUE");
                return;
            }
            Vector3[] corners = widget.worldCorners;
            Input.SetMousePosition(UICamera.currentCamera.WorldToScreenPoint(Vector3.Lerp(corners[0], corners[2], value)));
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        }

        void TypeText(string arg)
        {
            string[] parts = arg.Split(new[] { ' ' }, 2);
            GameObject go = Find(parts[0]);
            Component input = go == null ? null : go.GetComponent("UIInput");
            if (input == null)
            {
                m_out.WriteLine("type: no UIInput at " + parts[0]);
                return;
            }
            try
            {
                input.GetType().GetProperty("value").SetValue(input, parts.Length > 1 ? parts[1] : "");
                input.GetType().GetMethod("Submit", Type.EmptyTypes).Invoke(input, null);
            }
            catch (TargetInvocationException e)
            {
                // As the engine does with an exception in a callback: logged, and the game goes on.
                Debug.LogException(e.InnerException ?? e);
            }
        }

        void PrintScreen()
        {
            GameObject root = GameObject.Find(UIRootName);
            if (root == null)
            {
                m_out.WriteLine("(no " + UIRootName + ")");
                return;
            }
            Print(root.transform, "");
        }

        void Print(Transform t, string indent)
        {
            // What the renderer draws: nothing of an inactive object, nor of a widget or panel faded out (alpha 0).
            UIRect rect = t.gameObject.GetComponent<UIRect>();
            if (!t.gameObject.activeInHierarchy || (rect != null && rect.alpha <= 0f))
                return;
            StringBuilder line = new StringBuilder(indent).Append(t.name);
            Component label = t.gameObject.GetComponent("UILabel");
            if (label != null)
            {
                object text = label.GetType().GetProperty("text").GetValue(label);
                if (text != null && text.ToString().Length > 0)
                    line.Append("  \"").Append(text.ToString().Replace("\n", "\\n")).Append('"');
            }
            Component input = t.gameObject.GetComponent("UIInput");
            if (input != null)
                line.Append("  [input: \"").Append(input.GetType().GetProperty("value").GetValue(input)).Append("\"]");
            UISlider slider = t.gameObject.GetComponent<UISlider>();
            if (slider != null)
                line.Append("  [slider: ").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture)).Append(']');
            UISprite sprite = t.gameObject.GetComponent<UISprite>();
            if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
                line.Append("  [sprite: ").Append(sprite.spriteName).Append(']');
            m_out.WriteLine(line.ToString());
            foreach (Transform child in t)
                Print(child, indent + "  ");
        }
    }
}
