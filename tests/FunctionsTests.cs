/*
 * Exercises the settings store, the Modbus register converter, the object factory and point-list
 * reduction through their public calls. Each settings test first points APPDATA at a fresh
 * temporary folder, so every store it builds starts without an earlier file. The other classes use
 * no shared setup, but the factory tests depend on its registry persisting across calls.
 */
using System;
using System.IO;
using RaldeVel.RAM;
using SYTARA.Mechatronik.Functions;
using Xunit;

namespace MagHyst.Tests
{
    public class UserSettingsStorageTests
    {
        /// <summary>
        /// Every call makes a new uniquely named folder, so stores built in one test never see a
        /// file another test saved.
        /// </summary>
        private static string NewAppData()
        {
            string dir = Path.Combine(Path.GetTempPath(), "maghyst-settings-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The store is expected to resolve its file under APPDATA, which is why FindFile
            // searches from this variable.
            Environment.SetEnvironmentVariable("APPDATA", dir);
            return dir;
        }

        [Fact]
        public void FirstRunWritesDefaultsThatTheNextRunReads()
        {
            NewAppData();
            UserSettingsStorage first = new UserSettingsStorage("c", "TestApp");
            Assert.Equal("de-DE", first["Language"]);
            first["Language"] = "en-US";
            first.Save();

            // A second instance over the same folder must read back what the first saved, not the
            // defaults.
            UserSettingsStorage second = new UserSettingsStorage("c", "TestApp");
            Assert.Equal("en-US", second["Language"]);
            Assert.Equal("false", second["damagedConfigFile"]);
        }

        [Fact]
        public void DamagedFileIsMovedToBackupAndDefaultsComeBack()
        {
            NewAppData();
            UserSettingsStorage settings = new UserSettingsStorage("c", "TestApp", "damaged.settings");
            string file = FindFile("damaged.settings");
            // Overwriting the file found on disk makes the next constructor parse content it
            // cannot read.
            File.WriteAllText(file, "this is not a settings file");

            UserSettingsStorage reloaded = new UserSettingsStorage("c", "TestApp", "damaged.settings");
            Assert.Equal("true", reloaded["damagedConfigFile"]);
            Assert.Equal("de-DE", reloaded["Language"]);
            // The unreadable content is expected to survive unchanged under the same name plus
            // ".backup".
            Assert.Equal("this is not a settings file", File.ReadAllText(file + ".backup"));
        }

        [Fact]
        public void NamingPatternRules()
        {
            NewAppData();
            UserSettingsStorage settings = new UserSettingsStorage("c", "TestApp");
            // A block may hold up to three colon-separated numbers; four parts or a non-numeric
            // part make the pattern invalid.
            Assert.True(settings.NamingPatternIsValid("Probe_[10:5:00]"));
            Assert.False(settings.NamingPatternIsValid("[1:2:3:4]"));
            Assert.False(settings.NamingPatternIsValid("[a]"));

            // each block gets its own slot; escaped brackets are literal text
            settings["autoNamingPattern"] = "[5]_[7]";
            settings.ExtractAutoNamingParameters(out decimal[] start, out decimal[] step, out string[] format);
            Assert.Equal(new[] { 5m, 7m }, new[] { start[0], start[1] });
            // Backslash-escaped brackets stay literal, so only the inner "[5]" is a numbering
            // block.
            settings["autoNamingPattern"] = @"Probe\[[5]\]";
            // The regex must accept "005" between literal brackets for that block.
            Assert.Matches(settings.ConvertNamingPatternInRegex(), "Probe[005]");
        }

        /// <summary>
        /// Searches the parent of APPDATA but returns only a path that begins with APPDATA and ends
        /// with the given name.
        /// </summary>
        private static string FindFile(string name)
        {
            string dir = Environment.GetEnvironmentVariable("APPDATA");
            // The settings path is built with backslashes; with MONO_IOMAP they are folders, without it part of a name.
            foreach (string f in Directory.GetFiles(Path.GetDirectoryName(dir), "*", SearchOption.AllDirectories))
                if (f.StartsWith(dir) && f.EndsWith(name))
                    return f;
            throw new FileNotFoundException(name);
        }
    }

    public class ModbusDataConvertTests
    {
        [Fact]
        public void ValuesGoToRegistersAndBack()
        {
            ModbusDataConvert convert = new ModbusDataConvert();
            convert.Add((ushort)0x1234);
            convert.Add(0x89ABCDEFu);
            convert.Add(-5);
            convert.Add(3.25f);
            convert.Add(-1.5e10);
            convert.Add((short)-2);
            convert.Add("ABC");

            // Register counts: ushort 1, uint 2, int 2, float 2, double 4, short 1, and "ABC" 2
            // (two characters per register, rounded up), giving 14; values start at 0, 1, 3, 5, 7,
            // 11 and 12.
            Assert.Equal(1 + 2 + 2 + 2 + 4 + 1 + 2, convert.Data.Length);
            Assert.Equal(0x1234, convert.ToUInt16(0));
            Assert.Equal(0x89ABCDEFu, convert.ToUInt32(1));
            // The second register holding 0xCDEF shows the low word of a 32-bit value is stored
            // first.
            Assert.Equal(0xCDEF, convert.Data[1]);
            Assert.Equal(-5, convert.ToInt32(3));
            Assert.Equal(3.25f, convert.ToSingle(5));
            Assert.Equal(-1.5e10, convert.ToDouble(7));
            Assert.Equal(-2, convert.ToInt16(11));
            // 'A' (0x41) sits in the low byte and 'B' (0x42) in the high byte of the first string
            // register.
            Assert.Equal(0x4241, convert.Data[12]);
            Assert.Equal("ABC", convert.ToString(12, 0));
        }

        [Fact]
        public void ReadingPastTheEndGivesZeroOrThrows()
        {
            ModbusDataConvert convert = new ModbusDataConvert();
            convert.Add((ushort)7);
            Assert.Equal(0, convert.ToUInt16(5));
            Assert.Equal("", convert.ToString(3, 0));
            // A one-register buffer has no room for the two registers a float needs.
            Assert.Throws<ArgumentOutOfRangeException>(() => convert.ToSingle(0));
        }
    }

    public class ObjectFactoryTests
    {
        public class Unregistered
        {
        }

        [Fact]
        public void RegisteredInstanceComesBackAndIsReplaced()
        {
            object first = new object(), second = new object();
            ObjectFactory.RegisterInstance(typeof(IDisposable), "factory-test", first);
            Assert.Same(first, ObjectFactory.CreateInstance(typeof(IDisposable), "factory-test"));
            // Registering again under the same type and name replaces the earlier instance.
            ObjectFactory.RegisterInstance(typeof(IDisposable), "factory-test", second);
            Assert.Same(second, ObjectFactory.CreateInstance(typeof(IDisposable), "factory-test"));
            Assert.Null(ObjectFactory.CreateInstance(typeof(IDisposable), "nothing-registered"));
        }

        [Fact]
        public void UnregisteredConcreteClassIsCreatedOnce()
        {
            object a = ObjectFactory.CreateInstance(typeof(Unregistered), "once");
            Assert.IsType<Unregistered>(a);
            // An unregistered concrete class is constructed once and the same object is returned
            // on later requests with that name.
            Assert.Same(a, ObjectFactory.CreateInstance(typeof(Unregistered), "once"));
        }
    }

    public class MathAlgorithmTests
    {
        [Fact]
        public void DataReductionDropsPointsOnAStraightLineAndKeepsCorners()
        {
            var points = new System.Collections.Generic.List<PointD>();
            // The points rise from (0,0) to (5,5) and fall back to (10,0), so only the two ends
            // and the peak leave either straight line.
            for (int i = 0; i <= 10; i++)
                points.Add(new PointD(i, i <= 5 ? i : 10 - i));
            var reduced = MathAlgorithm.DataReduction(points, 0.05);
            Assert.Equal(new[] { 0.0, 5.0, 10.0 }, reduced.ConvertAll(p => p.X).ToArray());
        }
    }
}
