/*
 * Tests SampledData's rolling statistics and the StabilizationManager's task loop. Window fills a
 * buffer of the given capacity with 1, 2, 3 and so on, under a statistics window over the last
 * count samples. For count 4 and 5 samples the window holds 2 to 5, giving mean 3.5 and
 * peak-to-peak 3.
 */
using VALDENOR.Core.Stability;
using System;
using System.Threading;
using VALDENOR.Module.Functions;
using Xunit;

namespace VALDENOR.Tests {
    public class StabilityTests {
        private static StatisticInfo Window(int capacity, int count, int samples) {
            SampledData data = new SampledData(capacity);
            data.Statistics = SampledData.CreateStatistics(data, count);
            for (int i = 1; i <= samples; i++)
                data.Add(i);
            return data.Statistics.StatisticInfo;
        }

        [Fact]
        public void WindowOverTheLastSamplesGivesMeanAndPeakToPeak() {
            StatisticInfo info = Window(10, 4, 5);
            Assert.Equal(4, info.Count);
            Assert.Equal(3.5f, info.Average);
            Assert.Equal(3f, info.PeakToPeak);
        }

        [Fact]
        public void WindowNotYetFilledHasNoMean() {
            // Only 3 samples for a window of 4, so Sum stays NaN and the state is not stabled.
            StatisticInfo info = Window(10, 4, 3);
            Assert.True(double.IsNaN(info.Sum));
            Assert.False(info.IsStabled());
        }

        [Fact]
        public void LongWindowIsSplitIntoSegmentsAndStillCoversTheLastSamples() {
            // A window of 1000 over 1500 samples holds 501 to 1500: mean (501 + 1500) / 2 =
            // 1000.5, and peak-to-peak 999.
            StatisticInfo info = Window(1200, 1000, 1500);
            Assert.Equal(1000, info.Count);
            Assert.Equal(1000.5f, info.Average);
            Assert.Equal(999f, info.PeakToPeak);
        }

        [Fact]
        public void StabledOnlyWhileSpreadAndDeviationStayWithinLimits() {
            SampledData data = new SampledData(10);
            data.Statistics = SampledData.CreateStatistics(data, 4);
            // Both limits are 0.5. Values 10 to 10.2 spread 0.2, within the limit. After 11 is
            // added, the window is 10.1, 10.2, 10.1, 11 and spreads 0.9, beyond it.
            data.Statistics.UpdateStatisticInfo(0.5, 0.5);
            foreach (float v in new float[] { 10f, 10.1f, 10.2f, 10.1f })
                data.Add(v);
            Assert.True(data.Statistics.StatisticInfo.IsStabled());
            data.Add(11f);
            Assert.False(data.Statistics.StatisticInfo.IsStabled());
        }

        [Fact]
        public void StabilizingTaskThatThrowsLeavesTheOthersRunning() {
            ManualResetEvent ran = new ManualResetEvent(false);
            // The failing task throws on each run while the other sets ran. The manager is shared,
            // so both are removed again in finally.
            StabilzingTask failing = new StabilzingTask(null, () => { throw new InvalidOperationException(); });
            StabilzingTask other = new StabilzingTask(null, () => ran.Set());
            StabilizationManager.Entity.Add(failing);
            StabilizationManager.Entity.Add(other);
            try {
                Assert.True(ran.WaitOne(3000));
            } finally {
                StabilizationManager.Entity.Remove(failing);
                StabilizationManager.Entity.Remove(other);
            }
        }
    }
}
