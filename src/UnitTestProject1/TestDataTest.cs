using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using DataViewer;

namespace UnitTestProject1
{
    /// <summary>
    /// This is a test class for TestDataTest and is intended
    /// to contain all TestDataTest Unit Tests
    /// </summary>
	[TestClass()]
	public class TestDataTest
	{
		/// <summary>
		///A test for LoadTest
		///</summary>
		[TestMethod()]
		public void LoadTestTest()
		{
			// Needs the named test files on local disk; when one is missing the test is marked
			// inconclusive.
			TestData target = new TestData(false, false);
            PrivateObject accessor = new PrivateObject(target);
			string fileName =@"C:\DTS\Pedal Car Pad S-05-0015_001_Instron_Scaled.dts";
            if(!File.Exists(fileName))
                Assert.Inconclusive("File not found");
			accessor.Invoke("LoadTest", fileName);
            // The expected module counts are tied to these two particular test files.
            Assert.AreEqual(target.CurrentTest.NumModules, 7);

            fileName = @"C:\DTS\Pedal Car Pad S-05-0003_002_Instron_Scaled.dts";
            if (!File.Exists(fileName))
                Assert.Inconclusive("File not found");
            accessor.Invoke("LoadTest", fileName);

            Assert.AreEqual(target.CurrentTest.NumModules, 8);
        }
	}
}
