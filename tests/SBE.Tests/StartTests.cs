/*
 * Runs the program's start steps against a MalcolmControl: product info is loaded, application
 * variables are set, and endpoints are bound and selected. The tests then check the theme chosen
 * for the device and the feature pages offered. xUnit creates a new instance for each test, so the
 * constructor repeats the product setup every time. Dispose clears the endpoints and resets the
 * static control held by MalcolmUtil, so no device carries over into the next test.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Resources;
using Meltazo;
using Xunit;
using MalLgcyLib = MalcolmLegacy.MalcolmLegacyLibrary;

namespace SBE.Tests
{
    // The start as far as it runs here: App.OnStartup, MainWindow.Window_Loaded and InitializeDevice
    public class StartTests : IDisposable
    {
        private readonly MalcolmControl MalCtrl = new MalcolmControl();

        public StartTests()
        {
            // SetApplicationVariables depends on the loaded product info. The theme test calls it
            // again after changing Malcolm.ini.
            Assert.True(ProductInfo.LoadProductInfo());
            ProductInfo.SetApplicationVariables();
        }

        public void Dispose()
        {
            // Endpoints are cleared before the static control is reset to null, so neither the
            // control nor MalcolmUtil keeps a device.
            MalCtrl.ClearAllEndpoints();
            MalcolmUtil.SetMalcolmControl(null);
        }

        private static MalcolmFeaturesID[] OfferedPages()
        {
            // Takes every enum value in declaration order, so Assert.Equal on the result checks
            // the order as well as the set.
            return Enum.GetValues<MalcolmFeaturesID>().Where(MalcolmUtil.HasFeaturesPage).ToArray();
        }

        private void Bind(string AEndpointID, bool APlayback)
        {
            // The CLSID is looked up for each endpoint instead of using the SoundCoreCLSID
            // constant.
            string clsid = MalLgcyLib.GetMalcolmCLSID(AEndpointID);
            if (APlayback)
            {
                Assert.Equal(MalCtrlInitResult.Success, MalCtrl.BindPlaybackEndpoint(clsid, AEndpointID));
                // Selecting after binding makes the bound endpoint the current one.
                MalCtrl.SelectPlaybackEndpoint(AEndpointID);
            }
            else
            {
                Assert.Equal(MalCtrlInitResult.Success, MalCtrl.BindRecordingEndpoint(clsid, AEndpointID));
                MalCtrl.SelectRecordingEndpoint(AEndpointID);
            }
        }

        private static string ShippedTheme()
        {
            // The theme is taken from the hardware ID of the playback endpoint.
            string theme = MalcolmUtil.GetTheme(MalLgcyLib.GetHardwareID(StandIn.PlaybackEndpointID));

            // LoadTheme merges Theme/Theme<name>.xaml only when SBT<name>.dll lies beside the program
            Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SBT" + theme + ".dll")));
            // WPF stores compiled XAML in SBE.g.resources under lower-case .baml paths, hence
            // ToLowerInvariant.
            using (ResourceReader reader = new ResourceReader(typeof(App).Assembly.GetManifestResourceStream("SBE.g.resources")))
                Assert.Contains(reader.Cast<DictionaryEntry>(), e => (string)e.Key == "theme/theme" + theme.ToLowerInvariant() + ".baml");
            return theme;
        }

        [Fact]
        public void StandInDeviceGetsAThemeShippedWithTheProgram()
        {
            Assert.Equal("Blue", ShippedTheme());

            // Malcolm.ini's UIGeneration2=1 starts the program as a UI generation 2 product
            string ini = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Malcolm.ini");
            // The file is written beside the program and SetApplicationVariables runs again, so
            // the theme changes from Blue to Gamma.
            File.WriteAllText(ini, "[Settings]\nUIGeneration2=1\n");
            try
            {
                ProductInfo.SetApplicationVariables();
                Assert.Equal("Gamma", ShippedTheme());
            }
            finally
            {
                // Deleting the file and setting the variables again restores Blue for later tests,
                // even when the assertion fails.
                File.Delete(ini);
                ProductInfo.SetApplicationVariables();
            }
        }

        [Fact]
        public void WithoutADeviceOnlyTheProductsOwnPagesAreOffered()
        {
            MalcolmFeaturesID[] productPages = { MalcolmFeaturesID.Cinematic, MalcolmFeaturesID.Mixer, MalcolmFeaturesID.ProductPage, MalcolmFeaturesID.Profile };

            // Either with no control or with a control that has no endpoint, only the same four
            // pages are offered.
            MalcolmUtil.SetMalcolmControl(null);
            Assert.Equal(productPages, OfferedPages());

            // MainWindow keeps its control when the device goes away
            MalcolmUtil.SetMalcolmControl(MalCtrl);
            Assert.Equal(productPages, OfferedPages());
        }

        [Fact]
        public void StandInDeviceOffersItsPagesTheMicrophonePageWithTheRecordingEndpoint()
        {
            MalcolmUtil.SetMalcolmControl(MalCtrl);
            Bind(StandIn.PlaybackEndpointID, true);
            // MicLineIn appears only once a recording endpoint is bound.
            Assert.DoesNotContain(MalcolmFeaturesID.MicLineIn, OfferedPages());
            Assert.Contains(MalcolmFeaturesID.Equalizer, OfferedPages());

            Bind(StandIn.RecordingEndpointID, false);

            MalcolmFeaturesID[] notForThisProduct = { MalcolmFeaturesID.SBUpgradePage, MalcolmFeaturesID.SBGamingPage, MalcolmFeaturesID.THXDemoPage,
                MalcolmFeaturesID.CrystalVoiceDemoPage, MalcolmFeaturesID.HybridProfile };
            // Except keeps the enum order, so every page except the five listed must be offered,
            // in that order.
            Assert.Equal(Enum.GetValues<MalcolmFeaturesID>().Except(notForThisProduct), OfferedPages());
        }
    }
}
