using System;
using NUnit.Framework;

[assembly: RequiresSTA]

namespace Radar3D_Light.Tests
{
    /// <summary>
    /// Runs the tests from the program's folder, where Data3D finds its data files beside
    /// Application.ExecutablePath.
    /// </summary>
    static class TestMain
    {
        [STAThread]
        static int Main()
        {
            return NUnit.ConsoleRunner.Runner.Main(new string[] { typeof(TestMain).Assembly.Location, "-nologo" });
        }
    }
}
