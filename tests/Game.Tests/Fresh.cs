using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Base of every test: a fresh engine, a fresh save folder and cleared static game state, as a fresh start of the program.
    /// </summary>
    public abstract class Fresh : IDisposable
    {
        protected readonly string dataPath;

        protected Fresh()
        {
            Engine.Reset();
            dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = dataPath;
            Debug.errorCount = 0;
            AlralioAppTool.FreeAll();
            AlralioAppTool.cfg = new AlralioChlCfg();
            ForgetLoadedFiles();
            // As the player sets up the scenes: one blank music clip; the remote switches from a closed port on this machine.
            Prefabs.Blank(typeof(SoundCtrl)).GetComponent<SoundCtrl>().bgmClip = new[] { new AudioClip() };
            GarbageCtrl.confUrl = "http://127.0.0.1:1/";
        }

        /// <summary>As a restart of the program: the save files that the game keeps open in statics are read again.</summary>
        protected static void ForgetLoadedFiles()
        {
            foreach (Type t in new[] { typeof(Achivement), typeof(Stat), typeof(FreeLevelRecord) })
                t.GetField("doc", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        public void Dispose()
        {
            Engine.Reset();
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }
    }
}
