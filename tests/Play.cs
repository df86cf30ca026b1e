/*
 * Drives one game run through Engine as a player would, with its own PlayerPrefs folder and a
 * capture of all Console output. The constructor redirects Console.Out, Launch points the prefs at
 * the folder, builds and loads the scene, and Dispose restores the console, unloads and deletes
 * the folder; the shared statics and console are why parallel tests are off.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Plays the example's scene as a player does, and keeps what it printed.
    /// </summary>
    public sealed class Play : IDisposable
    {
        /// <summary>
        /// A new folder name per instance, so each Play starts from empty saves.
        /// </summary>
        public readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
        private readonly StringWriter m_output = new StringWriter();
        private readonly TextWriter m_console = Console.Out;

        public Play()
        {
            Console.SetOut(m_output);
        }

        public string Output
        {
            get { return m_output.ToString(); }
        }

        /// <summary>
        /// A launch on these saves, waiting out the preview.
        /// </summary>
        public void Launch()
        {
            PlayerPrefs.folder = prefs;
            Scene.Build();
            Engine.Load();
            Engine.Wait(4.5f);
        }

        public GameObject Find(string _name)
        {
            GameObject _go = Engine.Find(_name);
            Assert.True(_go != null, "no active " + _name);
            return _go;
        }

        public void Tap(string _name, float _waitAfter = 1)
        {
            Engine.Tap(Find(_name));
            Engine.Wait(_waitAfter);
        }

        public void Swipe(string _name, float _dx, float _dy, float _waitAfter = 0.5f)
        {
            Engine.Swipe(Find(_name), _dx, _dy);
            Engine.Wait(_waitAfter);
        }

        public void Dispose()
        {
            Engine.Wait(2);
            Console.SetOut(m_console);
            Engine.Unload();
            // Deletes the saves so nothing carries into the next test.
            Directory.Delete(prefs, true);
        }
    }
}
