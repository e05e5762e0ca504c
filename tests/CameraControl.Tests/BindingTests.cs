// Checks that every {Binding Path} in the views of src/ names a public property of the class that
// is that view's DataContext, read from the built program's metadata.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Text.RegularExpressions;
using Xunit;

namespace CameraControl.Tests
{
    /// <summary>
    /// Fails a view whose data bindings name a property that its data-context class does not
    /// expose. Views yields each .xaml file directly under src that contains a {Binding, and xUnit
    /// runs the theory once per file name. The theory maps the file to a class through
    /// DataContextOf, gets that class's public properties from the newest built CameraControl.exe
    /// through PublicProperties, and checks each binding's path against them. RepoRoot anchors
    /// every path, so the tests need the solution file above their output directory and a prior
    /// build of the program.
    /// </summary>
    public class BindingTests
    {
        /// <summary>
        /// The class whose instance is each view's DataContext: Window1 for its own view and the
        /// network dialog (NetWork.Window_Loaded), Window2 for itself, the control itself for the
        /// user controls.
        /// </summary>
        private static readonly Dictionary<string, string> DataContextOf = new Dictionary<string, string>
        {
            ["Window1.xaml"] = "Window1",
            ["NetWork.xaml"] = "Window1",
            ["Window2.xaml"] = "Window2",
            ["NumericSpin.xaml"] = "NumericSpin",
            ["SliderWithDecimalSpin.xaml"] = "SliderWithDecimalSpin",
            ["TitleSliderWithSpin.xaml"] = "TitleSliderWithSpin",
        };

        public static IEnumerable<object[]> Views()
        {
            // Only the top level of src is searched, so a view in a subfolder is not tested.
            foreach (string view in Directory.GetFiles(Path.Combine(RepoRoot(), "src"), "*.xaml"))
                if (Regex.IsMatch(File.ReadAllText(view), @"\{Binding\b"))
                    yield return new object[] { Path.GetFileName(view) };
        }

        [Theory]
        [MemberData(nameof(Views))]
        public void EveryBindingPathIsAPublicPropertyOfTheDataContext(string view)
        {
            Assert.True(DataContextOf.ContainsKey(view), view + " binds, but its DataContext class is not listed here");
            HashSet<string> properties = PublicProperties(DataContextOf[view]);
            string text = File.ReadAllText(Path.Combine(RepoRoot(), "src", view));

            List<string> missing = new List<string>();
            foreach (Match binding in Regex.Matches(text, @"\{Binding\s*([^}]*)\}"))
            {
                string[] parts = binding.Groups[1].Value.Split(',').Select(p => p.Trim()).ToArray();
                // A binding whose source is set explicitly does not resolve against the
                // DataContext, so it is skipped.
                if (parts.Any(p => p.StartsWith("ElementName") || p.StartsWith("RelativeSource") || p.StartsWith("Source")))
                    continue;
                // The path is the first part that is not a setting, with any Path= prefix removed:
                // "Path=Gain.Max, Mode=OneWay" gives "Gain.Max", while a bare {Binding} gives null
                // and fails below.
                string path = parts.Select(p => p.StartsWith("Path=") ? p.Substring(5) : p)
                                   .FirstOrDefault(p => p.Length > 0 && !p.Contains("="));
                Assert.False(path == null, view + ": a binding without a path: " + binding.Value);
                // Only the first segment of a dotted path is checked, so for Gain.Max that is
                // Gain.
                if (!properties.Contains(path.Split('.')[0]))
                    missing.Add(path);
            }
            // Misses are gathered first so that one failure lists them all.
            Assert.True(missing.Count == 0, view + " binds to what " + DataContextOf[view] + " does not offer: " + string.Join(", ", missing));
        }

        /// <summary>
        /// The names of the properties with a public getter that the class declares, read from
        /// the built program (src/bin/.../CameraControl.exe, the newest build).
        /// </summary>
        private static HashSet<string> PublicProperties(string className)
        {
            // Searches every build configuration and takes the most recently written exe; First
            // throws when there is no build.
            string exe = Directory.GetFiles(Path.Combine(RepoRoot(), "src", "bin"), "CameraControl.exe", SearchOption.AllDirectories)
                                  .OrderByDescending(File.GetLastWriteTimeUtc).First();
            using (FileStream stream = File.OpenRead(exe))
            using (PEReader pe = new PEReader(stream))
            {
                MetadataReader md = pe.GetMetadataReader();
                // Single fails unless exactly one type of that name is in namespace SyvoTor, and
                // only properties the type declares itself are read, not inherited ones.
                TypeDefinition type = md.TypeDefinitions.Select(md.GetTypeDefinition)
                                        .Single(t => md.GetString(t.Name) == className && md.GetString(t.Namespace) == "SyvoTor");
                HashSet<string> names = new HashSet<string>();
                foreach (PropertyDefinitionHandle handle in type.GetProperties())
                {
                    PropertyDefinition property = md.GetPropertyDefinition(handle);
                    MethodDefinitionHandle getter = property.GetAccessors().Getter;
                    // A property counts only when it has a getter whose access is exactly public,
                    // so write-only properties are dropped.
                    if (!getter.IsNil && (md.GetMethodDefinition(getter).Attributes & MethodAttributes.MemberAccessMask) == MethodAttributes.Public)
                        names.Add(md.GetString(property.Name));
                }
                return names;
            }
        }

        internal static string RepoRoot()
        {
            string dir = AppContext.BaseDirectory;
            // Walks up from the test output directory; if no parent holds the solution file,
            // GetDirectoryName returns null at the root and Path.Combine throws.
            while (!File.Exists(Path.Combine(dir, "CameraControl.sln")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }
}
