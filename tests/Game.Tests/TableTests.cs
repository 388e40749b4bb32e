/*
 * Tests the table loaders by building zip bundles in a fresh data folder and then constructing
 * ProtoType subclasses that read from them. Bundle writes config.unity3d with one entry per table
 * and then calls ConfigMgr.Init, so a loader built afterwards sees only those tables. One test
 * copies the built bundle and side files instead and checks every loader with reflection. The
 * other tests trace the parsing rules on small tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The shipped tables and the loaders' rules, read through ConfigMgr's bundle.</summary>
    public class TableTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder.
        /// </summary>
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "table-tests-" + Guid.NewGuid().ToString("N"));

        public TableTests()
        {
            Engine.Init(m_dir);
        }

        public void Dispose()
        {
            Engine.Init(m_dir);
            // An IOException, such as a file still held open, is ignored so that cleanup cannot
            // fail the test.
            try { Directory.Delete(m_dir, true); } catch (IOException) { }
        }

        /// <summary>A config bundle holding only these tables.</summary>
        static void Bundle(Dictionary<string, string> tables)
        {
            // ZipArchiveMode.Create throws if the file already exists, so any earlier bundle is
            // removed first.
            File.Delete(LuaFramework.Util.DataPath + "config.unity3d");
            using (var zip = ZipFile.Open(LuaFramework.Util.DataPath + "config.unity3d", ZipArchiveMode.Create))
                foreach (var t in tables)
                    using (var w = new StreamWriter(zip.CreateEntry(t.Key).Open(), new UTF8Encoding(false))) w.Write(t.Value);
            // Init must follow the writing so ConfigMgr reads the new bundle rather than the old
            // one.
            ConfigMgr.Instance().Init();
        }

        static string Src([System.Runtime.CompilerServices.CallerFilePath] string file = "")
        {
            // CallerFilePath is this file's path at compile time, e.g.
            // …/tests/Game.Tests/TableTests.cs gives …/tests/Game.Tests, and two levels up leads
            // to the repository's src folder.
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", "..", "src"));
        }

        [Fact]
        public void ProtoManagerAndEveryTableLoadFromTheShippedData()
        {
            // Next to the built Assembly-CSharp.dll: this output folder, or the src project's own.
            string here = Path.GetDirectoryName(typeof(ProtoManager).Assembly.Location);
            // The candidates are tried in order, and First throws if none holds config.unity3d.
            string built = new[] { here, Path.Combine(here, "..", "..", "Assembly-CSharp", Path.GetFileName(here)), Path.Combine(Src(), "bin", "Debug", "net10.0") }
                .First(d => File.Exists(Path.Combine(d, "config.unity3d")));
            foreach (string f in new[] { "config.unity3d", "closth.txt", "skin_keyword.txt" })
                File.Copy(Path.Combine(built, f), LuaFramework.Util.DataPath + f);
            ConfigMgr.Instance().Init();
            Singleton<ProtoManager>.instance.Init();
            Assert.NotEqual(string.Empty, Singleton<ProtoManager>.instance.HttpAuthKey);

            // The loaders are found by reflection, and the count check stops the loop from passing
            // when it finds none.
            var loaders = typeof(ProtoType).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(ProtoType)) && t.GetConstructor(Type.EmptyTypes) != null).ToList();
            Assert.True(loaders.Count > 30);
            foreach (Type t in loaders)
            {
                object mgr = Activator.CreateInstance(t);
                // A loader without a parameterless get is only constructed, but a constructor that
                // throws still fails the test.
                MethodInfo all = t.GetMethod("get", Type.EmptyTypes);
                if (all != null) Assert.True(((System.Collections.ICollection)all.Invoke(mgr, null)).Count > 0, t.Name + " is empty");
            }
        }

        [Fact]
        public void LoadersStopAtABlankLineAndReadABlankIdAsZero()
        {
            // Traced: "1\tone" gives key 1, "\ttwo" has a blank id read as 0, and the blank line
            // ends loading, so row 3 is never read.
            Bundle(new Dictionary<string, string> { { "guide.txt", "1\tone\n\ttwo\n\n3\tthree\n" } });
            var guide = new ProtoguideMgr().get();
            Assert.Equal(new[] { 1, 0 }, guide.Keys.ToArray());
            Assert.Equal("two", guide[0].content);
        }

        [Fact]
        public void AShortRowOrADuplicateIdAbortsTheLoad()
        {
            // The row "2" has no second column, so reading it throws. The later bundle repeats id
            // 1, which throws ArgumentException.
            Bundle(new Dictionary<string, string> { { "guide.txt", "1\tone\n2\n" } });
            Assert.Throws<ArgumentOutOfRangeException>(() => new ProtoguideMgr());
            Bundle(new Dictionary<string, string> { { "guide.txt", "1\tone\n1\tagain\n" } });
            Assert.Throws<ArgumentException>(() => new ProtoguideMgr());
        }

        [Fact]
        public void ListColumnsReadBracketedNumbers()
        {
            // Bracketed cells become integer lists: the second column becomes needsid and the
            // sixth becomes levels.
            Bundle(new Dictionary<string, string> { { "evolution.txt", "7\t[1,2]\t[3,4]\t8\t1\t[7,8,9]\n" } });
            Protoevolution ev = new ProtoevolutionMgr().get(7);
            Assert.Equal(new List<int> { 1, 2 }, ev.needsid);
            Assert.Equal(new List<int> { 7, 8, 9 }, ev.levels);
        }
    }
}
