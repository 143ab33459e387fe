using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using RENTEREN.LicenseManager.License;
using RENTEREN.LicenseManager.License.Models;
using RENTEREN.LicenseManager.License.Primitives;
using RENTEREN.LicenseManager.License.Services;

namespace Tests.LicenseManagerLicense
{
    public class LicenseServiceTests
    {
        static readonly byte[] Identity = { 1, 2, 3, 4 };

        static async Task<ILicenseService> StartAsync(string storage)
        {
            var service = LicenseServiceProvider.CreateService();
            Assert.True(await service.InitializeAsync(storage, Identity));
            return service;
        }

        static ActivationID Id(int n) => new ActivationID($"AB1-CD23-EF45-GH67-{n:D4}");

        static ILicense License(int n) => new License(Id(n), new LicenseName("Manager"), new LicenseVersion("2"), new LicenseTier(""),
            new LicenseAvailable(0), new LicenseVolume(1), Enumerable.Empty<IFeature>());

        [Fact]
        public void ActivationIDIsMaskedAndReadOnce()
        {
            var id = new ActivationID("AB1-CD23-EF45-GH67-IJ89");

            Assert.Equal("XXX-XXXX-XXXX-GH67-IJ89", id.ToString());
            Assert.Equal("AB1-CD23-EF45-GH67-IJ89", id.Value);
            Assert.Throws<InvalidOperationException>(() => id.Value);
        }

        [Theory]
        [InlineData("AB1-CD23-EF45-GH67-IJ8", typeof(ArgumentOutOfRangeException))]
        [InlineData("AB1-CD23-EF45-GH67-IJ890", typeof(ArgumentOutOfRangeException))]
        [InlineData("AB1-CD23-EF45-GH67-IJ8!", typeof(FormatException))]
        [InlineData("AB1C-D23-EF45-GH67-IJ89", typeof(FormatException))]
        public void ActivationIDOutsideTheFormatIsRefused(string value, Type error)
        {
            Assert.Throws(error, () => new ActivationID(value));
        }

        [Fact]
        public async Task SavedIDsRoundTripThroughPrivateData()
        {
            var storage = Directory.CreateTempSubdirectory().FullName;
            using (var service = await StartAsync(storage))
            {
                foreach (var n in Enumerable.Range(0, 32))
                    service.DataStorage.Save(License(n));
                service.DataStorage.Save(License(0));

                Assert.Equal(32, service.DataStorage.Licenses.Count());
            }

            using (var service = await StartAsync(storage))
            {
                await service.DataStorage.InitializeAsync();
                Assert.Empty(service.DataStorage.Licenses);

                var removed = 0;
                service.DataStorage.CollectionChanged += (_, e) => removed += e.OldItems.Count;
                foreach (var n in Enumerable.Range(0, 33))
                    service.DataStorage.Delete(License(n));

                Assert.Equal(32, removed);
            }

            using (var service = await StartAsync(storage))
            {
                var changed = false;
                service.DataStorage.CollectionChanged += (_, _) => changed = true;
                service.DataStorage.Delete(License(0));

                Assert.False(changed);
            }
        }

        [Fact]
        public async Task RequestsFailWhenTheServerCannotBeReached()
        {
            using var service = await StartAsync(Directory.CreateTempSubdirectory().FullName);

            Assert.False(service.IsLicenseServerAvailable);
            Assert.False(await service.RefreshTSAsync());
            foreach (var response in new[] { await service.ActivateAsync(Id(1)), await service.DeactivateAsync(Id(1)), await service.CheckAsync(Id(1)) })
            {
                Assert.False(response.OK);
                Assert.Throws<InvalidOperationException>(() => response.License);
            }

            Assert.Empty(service.Licenses);
        }
    }
}
