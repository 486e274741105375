/*
 * Reads the security, timeout and event-order attributes off the service interfaces by reflection
 * and pins the values each member must carry. Security returns null when a member has no
 * SecurityAttribute, so reading .Level on such a member throws and fails the test.
 */
using System.Reflection;
using Dalrotia.EndpointProtection;
using MessageRpc.Net;
using Xunit;

namespace Backend.Tests
{
    public class ContractTests
    {
        private static SecurityAttribute Security(MemberInfo member) => member.GetCustomAttribute<SecurityAttribute>();

        [Fact]
        public void SecurityAndDeliveryRulesReadBackFromTheAssembly()
        {
            foreach (var property in typeof(IRealTimeProtectionConfigurator).GetProperties())
            {
                // Every property setter needs Administrator except the notification toggle, which
                // a User may set; no getter is guarded. A property with no setter would pass a
                // null SetMethod to GetCustomAttribute and throw.
                var expected = property.Name == nameof(IRealTimeProtectionConfigurator.IsFileAccessBlockedNotificationEnabled)
                    ? SecurityLevel.User
                    : SecurityLevel.Administrator;
                Assert.Equal(expected, Security(property.SetMethod).Level);
                Assert.Null(Security(property.GetMethod));
            }

            Assert.Null(Security(typeof(IRealTimeProtectionConfigurator).GetMethod("RemoveFromBehaviorExclusionList")));
            Assert.Null(Security(typeof(ISentryProtection).GetMethod("EnableProtectionPermanently")));
            Assert.Equal(SecurityLevel.Administrator, Security(typeof(ISentryProtection).GetMethod("DisableProtectionPermanently")).Level);

            var uninstall = typeof(IUninstaller).GetMethod("InvokeUninstall");
            Assert.Equal(SecurityLevel.System, Security(uninstall).Level);
            Assert.Equal("sdk.secureuninstall", Security(uninstall).Permission);
            // 600000 ms gives the uninstall call ten minutes to respond.
            Assert.Equal(600000, uninstall.GetCustomAttribute<ResponseTimeoutAttribute>().Milliseconds);
            Assert.Equal(SecurityLevel.Administrator, Security(typeof(ITrustedProcessLauncher).GetMethod("LaunchTrustedProcess")).Level);

            Assert.NotNull(typeof(IScanner).GetCustomAttribute<SupportMultipleInstancesAttribute>());
            // Every IScanner event must be weakly ordered. The two named IUpdater events must be
            // strict, and RebootNeeded carries no EventsAttribute at all.
            Assert.All(typeof(IScanner).GetEvents(),
                e => Assert.Equal(EventsOrder.Weak, e.GetCustomAttribute<EventsAttribute>().Order));
            Assert.All(new[] { "StatusChanged", "UpdateFinished" },
                n => Assert.Equal(EventsOrder.Strict, typeof(IUpdater).GetEvent(n).GetCustomAttribute<EventsAttribute>().Order));
            Assert.Null(typeof(IUpdater).GetEvent("RebootNeeded").GetCustomAttribute<EventsAttribute>());
        }
    }
}
