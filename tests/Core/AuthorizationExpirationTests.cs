/*
 * Tests the shared AuthorizationExpirationManager.Entity, which each test resets through Fresh. It
 * covers when an expiry prompt is due, when a password is needed, and how tier dates follow a
 * change of the system clock, including dates read back from the settings file. The clock tests
 * move the real system time through SystemClock and restore it in finally.
 */
using System;
using SelreFen.Application.Core;
using VALDENOR.Marketing.Authoriaztion;
using Xunit;

namespace VALDENOR.Tests {
    // The clock change test moves the shared system clock, so this class runs alone.
    [CollectionDefinition("AuthorizationExpiration", DisableParallelization = true)]
    public class AuthorizationExpirationCollection { }

    [Collection("AuthorizationExpiration")]
    public class AuthorizationExpirationTests {
        /// <summary>
        /// Entity and the setting config are shared, so every test starts by clearing all tier
        /// dates, enabling the manager and setting 7 advance days.
        /// </summary>
        private static AuthorizationExpirationManager Fresh() {
            AuthorizationExpirationManager m = AuthorizationExpirationManager.Entity;
            m.ResetAllDate();
            m.Enable = true;
            AuthorizationExpirationSettingConfig.Entity.AdvancePrompt = 7;
            return m;
        }

        [Fact]
        public void PromptIsDueOnlyWhenATierDateIsWithinTheAdvanceDays() {
            AuthorizationExpirationManager m = Fresh();
            Assert.False(m.isNeedPrompt);
            // Tier 2 at +30 days lies beyond the 7 advance days, so no prompt is due. Tier 1 at +3
            // days lies within them, so a prompt is due, but no password since no date has passed.
            m.SetSingleDate(2, DateTime.Today.AddDays(30));
            Assert.False(m.isNeedPrompt);
            m.SetSingleDate(1, DateTime.Today.AddDays(3));
            Assert.True(m.isNeedPrompt);
            Assert.False(m.IsNeedPassword);
        }

        [Fact]
        public void ReachedDateNeedsPasswordAndNoSettingClearsIt() {
            AuthorizationExpirationManager m = Fresh();
            // A date of yesterday counts as reached, so a password is needed. Even with 0 advance
            // days, a prompt stays due for it.
            m.SetSingleDate(0, DateTime.Today.AddDays(-1));
            Assert.True(m.IsNeedPassword);
            AuthorizationExpirationSettingConfig.Entity.AdvancePrompt = 0;
            Assert.True(m.isNeedPrompt);
        }

        [Fact]
        public void ClockChangeMovesTheSetDatesByTheSameDays() {
            AuthorizationExpirationManager m = Fresh();
            DateTime t0 = DateTime.Today.AddDays(3);
            m.SetSingleDate(0, t0);
            DateTime now = DateTimeEx.Now;
            // Moving the clock 10 days forward must move the set date by 10 days too, keeping the
            // remaining time the same. Unset tier 1 must stay at DateTime.MaxValue.
            Assert.True(SystemClock.SetSystemTime(new DateTimeEx(now.AddDays(10))));
            try {
                Assert.Equal(t0.AddDays(10), m.GetDateByNumber(0));
                Assert.Equal(DateTime.MaxValue, m.GetDateByNumber(1));
            } finally {
                SystemClock.SetSystemTime(new DateTimeEx(now));
            }
            // After the clock is restored, the set date is back at exactly t0.
            Assert.Equal(t0, m.GetDateByNumber(0));
        }

        [Fact]
        public void DatesReadBackFromTheSettingsFileMoveWithTheClockAndUnsetOnesStayUnset() {
            AuthorizationExpirationManager m = Fresh();
            DateTime t0 = DateTime.Today.AddDays(3);
            m.SetSingleDate(0, t0);
            // As at a start: the dates come from the file, the unset ones written as 9999-12-31.
            AuthorizationExpirationSettingConfig.Entity.LoadProfile();
            Assert.Equal(DateTime.MaxValue, m.GetDateByNumber(1));
            DateTime now = DateTimeEx.Now;
            try {
                Assert.True(SystemClock.SetSystemTime(new DateTimeEx(now.AddDays(1))));
                Assert.Equal(t0.AddDays(1), m.GetDateByNumber(0));
                Assert.Equal(DateTime.MaxValue, m.GetDateByNumber(1));
            } finally {
                SystemClock.SetSystemTime(new DateTimeEx(now));
            }
        }
    }
}
