// The start: plays Unity's part (the scene, the frame loop, taps) and the Android host's part
// (its messages to ReceiveEventManager), reading one command a line from standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the scene once, then Main runs frames and commands against it; the receiver and
    /// canvas fields are fixed after construction.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Both the game time each Step advances and the input wait in Main; the wait is cast to an
        /// int, so 1000/60 gives 16 ms.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        /// <summary>
        /// Target of the "send" command, which hands it the host's messages by method name.
        /// </summary>
        private readonly GameObject m_receiver;
        /// <summary>
        /// Root that "tap" and "show" search; only its descendants can be named.
        /// </summary>
        private readonly GameObject m_canvas;

        public static void Main(string[] args)
        {
            // UTF-8 without a byte order mark, so the output starts with no mark bytes and the
            // Chinese text in Show's output is encoded as UTF-8.
            Console.OutputEncoding = new UTF8Encoding(false);
            var program = new Program(args.Contains("--gm"));
            var lines = new BlockingCollection<string>();
            // ReadLine blocks, so it runs on its own thread and frames keep running while no input
            // arrives; being a background thread, it does not keep the process alive.
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                // Marks the end of input; IsCompleted turns true once the queue is also empty, so
                // commands already queued still run before the loop ends.
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();
            // A frame every 1/60 s; a command waiting in the input is taken after each frame.
            while (!lines.IsCompleted)
            {
                program.Step();
                string command;
                // Each pass runs one frame and at most one command. A waiting command ends the
                // wait early, so frames can run faster than real time, while game time still
                // advances 1/60 s per Step.
                if (lines.TryTake(out command, (int)(FrameTime * 1000)))
                {
                    program.Execute(command);
                }
            }
        }

        /// <summary>
        /// Builds what the scene holds. Launch wakes here; it starts on the first frame.
        /// </summary>
        public Program(bool gm)
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            // UIManager finds the canvas by this tag when it starts, and screens are built under
            // it.
            m_canvas = new GameObject("Canvas") { tag = "middlecanvas" };
            m_canvas.AddComponent<Canvas>();
            m_receiver = new GameObject("ReceiveEventManager");
            m_receiver.AddComponent<ReceiveEventManager>();

            var launch = new GameObject("Launch");
            var audioRoot = new GameObject("AudioRoot");
            audioRoot.transform.SetParent(launch.transform, false);
            var music = new GameObject("Music");
            music.transform.SetParent(audioRoot.transform, false);
            music.AddComponent<AudioSource>();
            var sound = new GameObject("Sound");
            sound.transform.SetParent(audioRoot.transform, false);
            sound.AddComponent<AudioSource>();
            sound.AddComponent<AudioSource>();
            launch.AddComponent<Launch>().OpenGM = gm;
        }

        public void Step()
        {
            EngineLoop.Step(FrameTime);
        }

        public void Execute(string command)
        {
            string[] parts = command.Trim().Split(new[] { ' ' }, 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                // A blank line does nothing.
                case "":
                    break;
                case "send":
                    string[] message = arg.Split(new[] { ' ' }, 2);
                    m_receiver.SendMessage(message[0], message.Length > 1 ? message[1] : "");
                    break;
                case "tap":
                    // A name matches a whole path or its end after a slash, and the first match in
                    // hierarchy order wins: "Close" matches "Panel/Close". Siblings that share a
                    // name need their index, as in "Item[2]".
                    GameObject target = Objects().Where(pair => pair.Key == arg || pair.Key.EndsWith("/" + arg)).Select(pair => pair.Value).FirstOrDefault();
                    if (target == null)
                    {
                        Console.WriteLine("tap: no active object " + arg);
                    }
                    else
                    {
                        EngineLoop.Tap(target);
                    }
                    break;
                case "wait":
                    // Parsed with the invariant culture, so "0.5" reads the same whatever the
                    // machine's locale.
                    Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Console.Write(Show());
                    break;
                default:
                    Console.WriteLine("unknown command: " + command);
                    break;
            }
        }

        public void Wait(float seconds)
        {
            // Rounds to whole frames: 1 s gives 60 frames, 0.01 s gives round(0.6) = 1, and 0.005
            // s gives round(0.3) = 0, so no frame runs.
            for (int frames = (int)Math.Round(seconds / FrameTime); frames > 0; frames--)
            {
                Step();
            }
        }

        /// <summary>
        /// Each active object under the canvas, by path, with its Text's text and Image's sprite.
        /// </summary>
        public string Show()
        {
            var text = new StringBuilder();
            foreach (var pair in Objects())
            {
                text.Append(pair.Key);
                var label = pair.Value.GetComponent<Text>();
                if (label != null)
                {
                    // Newlines are escaped so that each object stays on one output line.
                    text.Append(" text=\"").Append((label.text ?? "").Replace("\n", "\\n")).Append('"');
                }
                var image = pair.Value.GetComponent<Image>();
                if (image != null && image.sprite != null)
                {
                    text.Append(" sprite=").Append(image.sprite.name);
                }
                text.AppendLine();
            }
            return text.ToString();
        }

        /// <summary>
        /// Active objects under the canvas in hierarchy order; siblings of one name are numbered.
        /// </summary>
        private List<KeyValuePair<string, GameObject>> Objects()
        {
            var ret = new List<KeyValuePair<string, GameObject>>();
            // Starts with an empty path, so the canvas's direct children appear under their bare
            // names.
            Collect(m_canvas.transform, "", ret);
            return ret;
        }

        private static void Collect(Transform parent, string path, List<KeyValuePair<string, GameObject>> ret)
        {
            var children = new List<Transform>();
            for (int i = 0; i < parent.childCount; i++)
            {
                children.Add(parent.GetChild(i));
            }
            // Counts every sibling of a name, inactive ones included, so indices keep their
            // hierarchy positions. Children A, A (inactive), A give A[1] and A[3].
            var seen = new Dictionary<string, int>();
            foreach (Transform child in children)
            {
                string name = child.gameObject.name;
                int count;
                seen.TryGetValue(name, out count);
                seen[name] = ++count;
                // Skipping an inactive child also skips its whole subtree, since Collect is not
                // called for it.
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }
                // A name held by just one child gets no index.
                bool repeated = children.Count(other => other.gameObject.name == name) > 1;
                string childPath = path + name + (repeated ? "[" + count + "]" : "");
                ret.Add(new KeyValuePair<string, GameObject>(childPath, child.gameObject));
                // Depth first: an object's descendants are listed right after it, before its next
                // sibling.
                Collect(child, childPath + "/", ret);
            }
        }
    }
}
