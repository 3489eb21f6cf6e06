/*
 * Computes one aggregate value (average, min, max, first, last, count, integral, integral average
 * or interpolated value) from a list of PinValue samples for a requested interval.
 * GetWorkUpHandler picks one of the private work-up methods, which all share the handler signature
 * with ref start and end. Each sample's quality code selects a ProcessingSetting, which decides
 * whether the sample is ignored, how runs of non-good data are integrated, and what quality the
 * result gets. The two GetPinQuality overloads turn sample qualities into one result quality.
 * Integration runs InterpolateBoundsValues, then classifies each neighbouring pair with IsNotGood,
 * then sums by rectangle or trapezium. Samples must be in ascending time order.
 */
using SelbeLia.Archive.Data.Aggregates;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Pins;
using System;
using System.Collections.Generic;

namespace SelbeLia.Archive.Aggregates
{
    /// <summary>
    /// Has no fields, so every method depends only on its arguments and the current UTC time.
    /// </summary>
    public class Algorithms
    {
        /// <summary>
        /// Maps an AggregateType to a method group that converts to ParameterWorkUpHandler, so
        /// callers get a delegate they can invoke with ref start and end.
        /// </summary>
        public ParameterWorkUpHandler GetWorkUpHandler(AggregateType aggregate)
        {
            switch(aggregate)
            {
                case AggregateType.Average:
                    return AverageValueWorkUp;
                case AggregateType.FirstValue:
                    return FirstValueWorkUp;
                case AggregateType.Integral:
                    return IntegralValueWorkUp;
                case AggregateType.Count:
                    return CountWorkUp;
                case AggregateType.LastValue:
                    return LastValueWorkUp;
                case AggregateType.Max:
                    return MaxValueWorkUp;
                case AggregateType.Min:
                    return MinValueWorkUp;
                case AggregateType.Interpolation:
                    return InterpolationWorkUp;
                case AggregateType.IntegralAverage:
                    return IntegralAverageWorkUp;
                default:
                    // Any AggregateType without a case throws, with the enum's localized display
                    // name in the message.
                    throw new Exception(String.Format("Не могу найти реализацию алгоритма обработки '{0}'", AlvaVio.Library.LocalizedEnumConverter.GetDisplayValue(aggregate)));
            }
        }

        #region private

        /// <summary>
        /// Builds the point list that Integrate walks. It adds a synthetic sample at start holding
        /// the first value when that value predates start. It copies every sample inside [start,
        /// end], then adds a closing sample at end, or at now if end is in the future. For example,
        /// with samples at t=-2 (5), t=2 (7) and t=7 (9) and a past interval [0, 5], the result is
        /// t=0 (5), t=2 (7), t=5 (7).
        /// </summary>
        private List<PinValue> InterpolateBoundsValues(List<PinValue> values, DateTime start, DateTime end)
        {
            List<PinValue> intervalValues = new List<PinValue>();
            if (values.Count > 0 && values[0].Time < start && !values[0].LastSession)
                intervalValues.Add(new PinValue(values[0].Value, values[0].Quality, start));
            values.ForEach(value =>
            {
                if (value.Time >= start && value.Time <= end)
                    intervalValues.Add(value);
            });
            // An interval that starts in the future gets no closing sample.
            if (values.Count > 0 && start < DateTime.UtcNow)
            {
                PinValue lastValue = null;
                if (values[values.Count - 1].Time < end)
                    lastValue = values[values.Count - 1];
                else if (values.Count > 1 && values[values.Count - 2].Time < end)
                    lastValue = values[values.Count - 2];
                // LastSession samples are never carried forward to start or end, so integration
                // stops at them.
                if (lastValue != null && !lastValue.LastSession)
                    intervalValues.Add(new PinValue(lastValue.Value, lastValue.Quality, end < DateTime.UtcNow ? end : DateTime.UtcNow));
            }
            return intervalValues;
        }

        /// <summary>
        /// Returns null unless the first sample is at or before start. InterpolateValues throws if
        /// the second sample lies before start, so the list must not hold more than one sample
        /// before start.
        /// </summary>
        private PinValue GetLeftBound(DateTime start, List<PinValue> values, ProcessingSettings settings)
        {
            PinValue result = null;
            PinValue leftValue = values.Count > 0 ? values[0] : null;
            PinValue rightValue = values.Count > 1 ? values[1] : null;
            if (leftValue != null && leftValue.Time <= start)
                result = InterpolateValues(leftValue, rightValue, start, settings);

            return result;
        }

        /// <summary>
        /// With one sample, holds it at end if it is not later than end. With two or more,
        /// interpolates between the last two when the last one lies after end, and otherwise holds
        /// the last one.
        /// </summary>
        private PinValue GetRightBound(DateTime end, List<PinValue> values, ProcessingSettings settings)
        {
            PinValue lastValue = values.Count > 0 ? values[values.Count - 1] : null;
            PinValue beforeLastValue = values.Count > 1 ? values[values.Count - 2] : null;
            PinValue result = null;

            if (beforeLastValue == null)
            {
                if (lastValue != null && lastValue.Time <= end)
                    result = InterpolateValues(lastValue, null, end, settings);
            }
            else
            {
                // beforeLastValue is non-null here, so lastValue is non-null too.
                if (lastValue.Time > end)
                    result = InterpolateValues(beforeLastValue, lastValue, end, settings);
                else
                    result = InterpolateValues(lastValue, null, end, settings);
            }
            return result;
        }
        /// <summary>
        /// Gives the value at point from its neighbours. The inputs must have left before right and
        /// point between them. A missing or ignored left sample gives a null Uncertain value. A
        /// missing or ignored right sample makes the left value hold. Booleans step. Otherwise the
        /// value is linear, and its quality combines both endpoints.
        /// </summary>
        public PinValue InterpolateValues(PinValue leftValue, PinValue rightValue, DateTime point, ProcessingSettings settings)
        {
            if (leftValue != null && rightValue != null && leftValue.Time >= rightValue.Time)
                throw new ArgumentException("leftValue.Time >= rightValue.Time");
            if (leftValue != null && rightValue != null && (point < leftValue.Time || point > rightValue.Time))
                throw new ArgumentException("point < leftValue.Time || point > rightValue.Time");

            var leftSetting = leftValue != null ? GetSetting(settings, leftValue) : null;
            var rightSetting = rightValue != null ? GetSetting(settings, rightValue) : null;

            // leftSetting is null only when leftValue is null, and the short-circuit stops it
            // being read.
            if (leftValue == null || leftSetting.IgnoreValues == IgnoreValues.Yes)
                return new PinValue(null, new PinQuality(OpcQualityBits.Uncertain), point);
            if (rightValue == null || rightSetting.IgnoreValues == IgnoreValues.Yes)
            {
                // A held value is given only for points already in the past; future points get a
                // null Uncertain value instead.
                if (point < DateTime.UtcNow && leftSetting.IgnoreValues == IgnoreValues.No)
                    return new PinValue(leftValue.Value, GetPinQuality(leftValue.Quality, settings), point);
                else
                    return new PinValue(null, new PinQuality(OpcQualityBits.Uncertain), point);
            }

            // Boolean samples are not interpolated; the left state holds until the right sample.
            if (leftValue.Value is bool)
                return new PinValue(leftValue.Value, GetPinQuality(leftValue.Quality, settings), point);

            DateTime resultTime = point;
            double resultValue = LinearInterpolation(leftValue, rightValue, point);
            // The list overload looks only at samples between the two endpoint times, so only the
            // two endpoints count.
            PinQuality resultQuality = GetPinQuality(new List<PinValue> { leftValue, rightValue }, leftValue.Time, rightValue.Time, settings);
            if (settings.ConvertBadValuesToNull && (resultQuality.IsBad || resultQuality.IsUncertain))
                return new PinValue(null, resultQuality, point);
            return new PinValue(resultValue, resultQuality, resultTime);
        }

        /// <summary>
        /// Uses the straight line through both samples. Times become milliseconds, and the units
        /// cancel in the ratio. Example: left (t=0 s, 10), right (t=10 s, 20), point t=4 s gives 10
        /// + 10·4/10 = 14. Both values must convert to double.
        /// </summary>
        private double LinearInterpolation(PinValue leftValue, PinValue rightValue, DateTime point)
        {
            double startT = TimeSpan.FromTicks(leftValue.Time.Ticks).TotalMilliseconds;
            double startV = (double)AlvaVio.Library.ConversionUtils.Convert(leftValue.Value, typeof(double));
            double endT = TimeSpan.FromTicks(rightValue.Time.Ticks).TotalMilliseconds;
            double endV = (double)AlvaVio.Library.ConversionUtils.Convert(rightValue.Value, typeof(double));
            double pointT = TimeSpan.FromTicks(point.Ticks).TotalMilliseconds;
            return startV + ((endV - startV) * (pointT - startT) / (endT - startT));
        }

        /// <summary>
        /// Returns null when no pair was added, which callers turn into an Uncertain result.
        /// interval adds up only the spans of added pairs, so skipped gaps are left out. Through
        /// the ref parameter, end is moved back to start when nothing was covered.
        /// </summary>
        private double? Integrate(ref DateTime start, ref DateTime end, List<PinValue> values, out TimeSpan interval, ProcessingSettings settings)
        {
            var intervalValues = InterpolateBoundsValues(values, start, end);
            double? resultValue = null;
            interval = new TimeSpan();

            NumericalIntegrationMethod numericalIntegrationMethod = settings.IntegrationMethod;

            // Walks neighbouring pairs, so a list with fewer than two points gives null.
            for (int i = 0; i < intervalValues.Count -1; i++)
            {
                PinValue leftValue = intervalValues[i];
                PinValue rightValue = intervalValues[i + 1];
                // A LastSession closing sample in the future is cut off at now and holds the left
                // value, so the area never runs past the present.
                if (rightValue.LastSession && rightValue.Time > DateTime.UtcNow)
                {
                    rightValue = new PinValue(leftValue.Value, leftValue.Quality, DateTime.UtcNow);
                }
                PinValue[] integrationValues = null;
                // The four checks cover every good/not-good combination, so exactly one handler
                // runs per pair.
                if (!IsNotGood(leftValue) && !IsNotGood(rightValue))
                    integrationValues = LeftGoodRightGood(leftValue, rightValue, intervalValues, settings, i);
                if (!IsNotGood(leftValue) && IsNotGood(rightValue))
                    integrationValues = LeftGoodRightBad(leftValue, rightValue, intervalValues, settings, i);
                if (IsNotGood(leftValue) && !IsNotGood(rightValue))
                    integrationValues = LeftBadRightGood(leftValue, rightValue, intervalValues, settings, i);
                if (IsNotGood(leftValue) && IsNotGood(rightValue))
                    integrationValues = LeftBadRightBad(leftValue, rightValue, intervalValues, settings, i);

                // A null pair adds neither area nor duration.
                if (integrationValues != null)
                {

                    double integrateValue = 0;
                    leftValue = integrationValues[0];
                    rightValue = integrationValues[1];

                    // Booleans always use the left rectangle, whatever the configured method.
                    // Example: left value 10 over 10 s gives 100.
                    if (numericalIntegrationMethod == NumericalIntegrationMethod.LeftRectangle || leftValue.Value is bool)
                    {
                        var leftV = (double)AlvaVio.Library.ConversionUtils.Convert(leftValue.Value, typeof(double));
                        var rect = (rightValue.Time - leftValue.Time).TotalSeconds;
                        integrateValue = leftV * rect;
                    }

                    // Example: values 10 and 20 over 10 s give (10 + 20)·10/2 = 150.
                    if (numericalIntegrationMethod == NumericalIntegrationMethod.Trapezium && !(leftValue.Value is bool))
                    {
                        var leftV = (double)AlvaVio.Library.ConversionUtils.Convert(leftValue.Value, typeof(double));
                        var rightV = (double)AlvaVio.Library.ConversionUtils.Convert(rightValue.Value, typeof(double));
                        var trap = (rightValue.Time - leftValue.Time).TotalSeconds;
                        integrateValue = (leftV + rightV) * trap / 2;
                    }
                    // resultValue stays null until the first pair is added, which tells "nothing
                    // integrated" apart from a true zero.
                    if (!resultValue.HasValue)
                        resultValue = 0;
                    interval += rightValue.Time - leftValue.Time;
                    resultValue += integrateValue;
                }
            }
            // After this, callers that judge quality over [start, end] only look at samples
            // exactly at start.
            if (interval == TimeSpan.Zero)
            {
                end = start;
            }
            return resultValue;
        }

        /// <summary>
        /// Two good samples are integrated as they are.
        /// </summary>
        private PinValue[] LeftGoodRightGood(PinValue leftValue, PinValue rightValue, List<PinValue> values, ProcessingSettings settings, int index)
        {
            return new PinValue[] { leftValue, rightValue };
        }
        /// <summary>
        /// Skips the pair when the right sample's mode is IntegrateNothing or IntegrateAfter. The
        /// left rectangle needs only the left value, so the pair is kept. A trapezium swaps an
        /// ignored right sample for one interpolated from good neighbours.
        /// </summary>
        private PinValue[] LeftGoodRightBad(PinValue leftValue, PinValue rightValue, List<PinValue> values, ProcessingSettings settings, int index)
        {
            var leftSettings = GetSetting(settings, leftValue);
            var rightSettings = GetSetting(settings, rightValue);
            var method = settings.IntegrationMethod;

            if (rightSettings.IntegrationMode == IntegrationMode.IntegrateNothing || rightSettings.IntegrationMode == IntegrationMode.IntegrateAfter)
                return null;

            if (method == NumericalIntegrationMethod.LeftRectangle)
                return new PinValue[] { leftValue, rightValue };

            if (method == NumericalIntegrationMethod.Trapezium)
            {
                if (rightSettings.IgnoreValues == IgnoreValues.Yes)
                    return new PinValue[] { leftValue, InterpolateValue(values, index + 1, settings) };
                if (rightSettings.IgnoreValues == IgnoreValues.No)
                    return new PinValue[] { leftValue, rightValue };
            }
            return null;
        }

        /// <summary>
        /// Skips the pair when the left sample's mode is IntegrateNothing or IntegrateBefore. A
        /// non-ignored bad left sample is used as it is. An ignored one is replaced by the last
        /// good value before it for rectangles, falling back to the right value. For trapeziums it
        /// is replaced by an interpolated value.
        /// </summary>
        private PinValue[] LeftBadRightGood(PinValue leftValue, PinValue rightValue, List<PinValue> values, ProcessingSettings settings, int index)
        {
            var leftSettings = GetSetting(settings, leftValue);
            var rightSettings = GetSetting(settings, rightValue);
            var method = settings.IntegrationMethod;

            if (leftSettings.IntegrationMode == IntegrationMode.IntegrateNothing || leftSettings.IntegrationMode == IntegrationMode.IntegrateBefore)
                return null;

            if (leftSettings.IgnoreValues == IgnoreValues.No)
                return new PinValue[] { leftValue, rightValue };

            if (method == NumericalIntegrationMethod.LeftRectangle && leftSettings.IgnoreValues == IgnoreValues.Yes)
            {
                PinValue lastGoodValue = FindGoodValueBack(values, index - 1, settings);
                // The replacement keeps the bad sample's time, so the span stays the same and only
                // the height changes.
                return new PinValue[] { new PinValue((lastGoodValue != null) ? lastGoodValue.Value : rightValue.Value, leftValue.Time), rightValue };
            }

            if (method == NumericalIntegrationMethod.Trapezium && leftSettings.IgnoreValues == IgnoreValues.Yes)
                return new PinValue[] { InterpolateValue(values, index, settings), rightValue };

            return null;
        }

        /// <summary>
        /// Both samples are not good, so the left mode and the right mode must both allow
        /// integration across them. After that, each ignored endpoint is replaced the same way as
        /// in the one-sided cases.
        /// </summary>
        private PinValue[] LeftBadRightBad(PinValue leftValue, PinValue rightValue, List<PinValue> values, ProcessingSettings settings, int index)
        {
            var leftSetting = GetSetting(settings, leftValue);
            var rightSetting = GetSetting(settings, rightValue);
            var method = settings.IntegrationMethod;

            if (leftSetting.IntegrationMode == IntegrationMode.IntegrateNothing || leftSetting.IntegrationMode == IntegrationMode.IntegrateBefore)
                return null;

            if (rightSetting.IntegrationMode == IntegrationMode.IntegrateNothing || rightSetting.IntegrationMode == IntegrationMode.IntegrateAfter)
                return null;

            if (method == NumericalIntegrationMethod.LeftRectangle)
            {
                if (leftSetting.IgnoreValues == IgnoreValues.Yes)
                {
                    PinValue lastGoodValue = FindGoodValueBack(values, index - 1, settings);
                    return new PinValue[] { new PinValue((lastGoodValue != null) ? lastGoodValue.Value : rightValue.Value, leftValue.Time), rightValue };
                }

                if (leftSetting.IgnoreValues == IgnoreValues.No)
                    return new PinValue[] { leftValue, rightValue };
            }

            if (method == NumericalIntegrationMethod.Trapezium)
            {
                if (leftSetting.IgnoreValues == IgnoreValues.Yes && rightSetting.IgnoreValues == IgnoreValues.Yes)
                    return new PinValue[] { InterpolateValue(values, index, settings), InterpolateValue(values, index + 1, settings) };
                if (leftSetting.IgnoreValues == IgnoreValues.Yes && rightSetting.IgnoreValues == IgnoreValues.No)
                    return new PinValue[] { InterpolateValue(values, index, settings), rightValue };
                if (leftSetting.IgnoreValues == IgnoreValues.No && rightSetting.IgnoreValues == IgnoreValues.Yes)
                    return new PinValue[] { leftValue, InterpolateValue(values, index + 1, settings) };
                if (leftSetting.IgnoreValues == IgnoreValues.No && rightSetting.IgnoreValues == IgnoreValues.No)
                    return new PinValue[] { leftValue, rightValue };
            }
            return null;
        }

        /// <summary>
        /// Replaces values[index] with a value built from the nearest non-ignored samples on either
        /// side, always marked Good. With neither side present it keeps its own value; with one
        /// side it takes that side's value; booleans take the left state. Example: good (t=0, 10),
        /// ignored at t=5, good (t=10, 30) gives 20.
        /// </summary>
        private PinValue InterpolateValue(List<PinValue> values, int index, ProcessingSettings settings)
        {
            var result = values[index];
            DateTime point = values[index].Time;
            var leftValue = FindGoodValueBack(values, index - 1, settings);
            var rigthValue = FindGoodValueForward(values, index + 1, settings);

            if (leftValue == null && rigthValue == null)
                return new PinValue(result.Value, PinQuality.Good, point);
            if (leftValue == null)
                return new PinValue(rigthValue.Value, PinQuality.Good, point);
            if (rigthValue == null)
                return new PinValue(leftValue.Value, PinQuality.Good, point);

            if (leftValue.Value is bool)
                return new PinValue(leftValue.Value, PinQuality.Good, point);

            return new PinValue(LinearInterpolation(leftValue, rigthValue, point), PinQuality.Good, point);
        }

        /// <summary>
        /// Returns the first sample from index onward whose setting is not ignored, or null. An
        /// index past the end gives null.
        /// </summary>
        private PinValue FindGoodValueForward(List<PinValue> values, int index, ProcessingSettings settings)
        {
            PinValue result = null;
            for (int i = index; i <= values.Count - 1; i++)
            {
                if (GetSetting(settings, values[i]).IgnoreValues == IgnoreValues.No)
                {
                    result = values[i];
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Searches backward from index; an index of -1 finds nothing and returns null.
        /// </summary>
        private PinValue FindGoodValueBack(List<PinValue> values, int index, ProcessingSettings settings)
        {
            PinValue result = null;
            for (int i = index; i >= 0; i--)
            {
                if (GetSetting(settings, values[i]).IgnoreValues == IgnoreValues.No)
                {
                    result = values[i];
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// A sample is not good when its quality code has bit 0x2000 set or its quality is bad or
        /// uncertain.
        /// </summary>
        private bool IsNotGood(PinValue pinValue)
        {
            return (pinValue.Quality.Code & 0x2000) != 0 || pinValue.Quality.IsBad || pinValue.Quality.IsUncertain;
        }

        /// <summary>
        /// Most callers use the result without a null check, so they expect every quality code to
        /// have a setting.
        /// </summary>
        private ProcessingSetting GetSetting(ProcessingSettings settings, PinValue pinValue)
        {
            return settings.GetSetting(pinValue.Quality.Code);
        }

        #region Алгоритмы обработки

        /// <summary>
        /// Gives the integral divided by workUpParameter, or by 1 when there is none. A divider of
        /// zero returns the integral undivided. Example: an area of 7200 with parameter 3600 gives
        /// 2. A value is stamped at start; null results are stamped at end.
        /// </summary>
        private PinValue IntegralValueWorkUp(List<PinValue> values, ref DateTime start, ref DateTime end, object workUpParameter, ProcessingSettings settings)
        {
            TimeSpan interval;
            double? result = Integrate(ref start, ref end, values, out interval, settings);
            if (result == null)
                return new PinValue(null, new PinQuality(OpcQualityBits.Uncertain), end);
            double divider = (workUpParameter == null) ? 1 : (double)AlvaVio.Library.ConversionUtils.Convert(workUpParameter, typeof(double));
            // start and end may have been collapsed by Integrate at this point, which narrows the
            // samples whose quality counts.
            PinQuality resultQuality = GetPinQuality(values, start, end, settings);
            if (settings.ConvertBadValuesToNull && (resultQuality.IsBad || resultQuality.IsUncertain))
                return new PinValue(null, resultQuality, end);
            return new PinValue(divider == 0 ? result : result / divider, resultQuality, start);
        }

        /// <summary>
        /// Divides the integral by the seconds actually covered, not by the interval's length, so
        /// skipped gaps do not pull the mean down. Example: 150 over 10 covered seconds gives 15.
        /// </summary>
        public PinValue IntegralAverageWorkUp(List<PinValue> values, ref DateTime start, ref DateTime end, object workUpParameter, ProcessingSettings settings)
        {
            TimeSpan interval;
            double? result = Integrate(ref start, ref end, values, out interval, settings);
            if (result == null)
                return new PinValue(null, new PinQuality(OpcQualityBits.Uncertain), end);
            PinQuality resultQuality = GetPinQuality(values, start, end, settings);
            if (settings.ConvertBadValuesToNull && (resultQuality.IsBad || resultQuality.IsUncertain))
                return new PinValue(null, resultQuality, end);
            return new PinValue(result == null ? null : result / interval.TotalSeconds, resultQuality, start);
        }

        /// <summary>
        /// Counts false-to-true edges of the boolean-converted samples that fall inside [start,
        /// end]. Example: true, false, true inside the interval gives 2.
        /// </summary>
        private PinValue CountWorkUp(List<PinValue> values, ref DateTime start, ref DateTime end, object workUpParameter, ProcessingSettings settings)
        {
            int number = 0;
            bool previousValue = false;
            for (int i = 0; i < values.Count; i++)
            {
                PinValue value = values[i];
                // Samples are skipped only when they are ignored and also null; a non-null ignored
                // sample still counts.
                if (GetSetting(settings, value).IgnoreValues != IgnoreValues.Yes || value.Value != null)
                {
                    bool currentValue = AlvaVio.Library.ConversionUtils.Convert<bool>(value.Value);
                    if (currentValue && value.Time >= start && value.Time <= end && !previousValue)
                        number++;
                    // previousValue follows samples outside the interval too, so a true before
                    // start followed by a true at start is not counted.
                    previousValue = currentValue;
                }
            }
            PinQuality quality = GetPinQuality(values, start, end, settings);
            if (settings.ConvertBadValuesToNull && (quality.IsBad || quality.IsUncertain))
                return new PinValue(null, quality, end);
            return new PinValue(number, quality, start);
        }

        private PinValue InterpolationWorkUp(List<PinValue> values, ref DateTime start, ref DateTime end, object workUpParameter, ProcessingSettings settings)
        {
            // The whole request's values come in; the bound is taken from those up to the first value after the end.
            DateTime endCopy = end;
            // Example: samples at t=2, 4, 7 with end at 5 give next = 2, so t=2, 4 and 7 are
            // passed and GetRightBound interpolates between 4 and 7. With no later sample, next is
            // -1 and the whole list is used.
            int next = values.FindIndex(value => value.Time > endCopy);
            return GetRightBound(end, next < 0 ? values : values.GetRange(0, next + 1), settings);
        }

        /// <summary>
        /// Gives the plain mean of non-null, non-ignored samples in [start, end], with no time
        /// weighting. start and end are copied because a lambda cannot capture ref parameters.
        /// </summary>
        private PinValue AverageValueWorkUp(List<PinValue> values, ref DateTime start, ref DateTime end, object workUpParameter, ProcessingSettings settings)
        {
            double? resultValue = null;
            int number = 0;
            DateTime startCopy = start;
            DateTime endCopy = end;
            values.ForEach(value =>
            {
                if (GetSetting(settings, value).IgnoreValues == IgnoreValues.No && value.Value != null && value.Time <= endCopy && value.Time >= startCopy)
                {
                    number++;
                    if (!resultValue.HasValue)
                        resultValue = (double)AlvaVio.Library.ConversionUtils.Convert(value.Value, typeof(double));
                    else
                        resultValue += (double)AlvaVio.Library.ConversionUtils.Convert(value.Value, typeof(double));
                }
            });

            // With nothing inside the interval and IncludeIntervalBounds set, the first sample
            // stands in, stamped at end. Its own quality is mapped to give the result quality.
            if (!resultValue.HasValue && settings.IncludeIntervalBounds && values.Count > 0 && !values[0].LastSession)
                return new PinValue((double)AlvaVio.Library.ConversionUtils.Convert(values[0].Value, typeof(double)), GetPinQuality(values[0].Quality, settings), end);

            if (!resultValue.HasValue)
                return new PinValue(null, new PinQuality(OpcQualityBits.Uncertain), endCopy);
            PinQuality resultQuality = GetPinQuality(values, start, end, settings);
            if (settings.ConvertBadValuesToNull && (resultQuality.IsBad || resultQuality.IsUncertain))
                return new PinValue(null, resultQuality, end);
            return new PinValue(resultValue / number, resultQuality, start);
        }

        /// <summary>
        /// Finds the smallest value in [start, end]. The first in-range sample is always taken,
        /// even when ignored. Later smaller samples replace it only when not ignored. Every smaller
        /// sample's OPC quality bits are still copied into the result quality.
        /// </summary>
        private PinValue MinValueWorkUp(List<PinValue> values, ref DateTime start, ref DateTime end, object workUpParameter, ProcessingSettings settings)
        {
            PinValue result = null;
            PinQuality resultQuality = new PinQuality(OpcQualityBits.Good);
            DateTime startCopy = start;
            DateTime endCopy = end;
            values.ForEach(value =>
            {
                var setting = GetSetting(settings, value);
                var currentValue = (double)AlvaVio.Library.ConversionUtils.Convert(value.Value, typeof(double));
                if (value.Value != null && value.Time >= startCopy && value.Time <= endCopy)
                {
                    if (result == null)
                        result = value;
                    else if (currentValue < (double)AlvaVio.Library.ConversionUtils.Convert(result.Value, typeof(double)))
                    {
                        if (setting.IgnoreValues == IgnoreValues.No)
                            result = value;
                        resultQuality.OpcQualityBits = value.OpcQuality;
                    }
                }
            });
            // With no in-range sample, IncludeIntervalBounds lets the first sample stand in,
            // unless it is a LastSession sample.
            if (result == null && settings.IncludeIntervalBounds && values.Count > 0 && !values[0].LastSession)
            {
                result = values[0];
                resultQuality.OpcQualityBits = values[0].OpcQuality;
            }
            if (result == null)
                return new PinValue(null, new PinQuality(OpcQualityBits.Uncertain), end);
            // The collected quality bits are mapped through that quality's setting before the
            // ConvertBadValuesToNull check.
            resultQuality = GetPinQuality(resultQuality, settings);
            if (settings.ConvertBadValuesToNull && (resultQuality.IsBad || resultQuality.IsUncertain))
                return new PinValue(null, resultQuality, end);
            // The result keeps the time of the chosen sample, not the interval start.
            return new PinValue(result.Value, resultQuality, result.Time);
        }

        /// <summary>
        /// Same as MinValueWorkUp with the comparison reversed: finds the largest in-range value,
        /// and quality follows each larger sample.
        /// </summary>
        private PinValue MaxValueWorkUp(List<PinValue> values, ref DateTime start, ref DateTime end, object workUpParameter, ProcessingSettings settings)
        {
            PinValue result = null;
            PinQuality resultQuality = new PinQuality(OpcQualityBits.Good);
            DateTime startCopy = start;
            DateTime endCopy = end;
            values.ForEach(value =>
            {
                var setting = GetSetting(settings, value);
                var currentValue = (double)AlvaVio.Library.ConversionUtils.Convert(value.Value, typeof(double));
                if (value.Value != null && value.Time <= endCopy && value.Time >= startCopy)
                {
                    if (result == null)
                        result = value;
                    else if (currentValue > (double)AlvaVio.Library.ConversionUtils.Convert(result.Value, typeof(double)))
                    {
                        if (setting.IgnoreValues == IgnoreValues.No)
                            result = value;
                        resultQuality.OpcQualityBits = value.OpcQuality;
                    }
                }
            });

            if (result == null && settings.IncludeIntervalBounds && values.Count > 0 && !values[0].LastSession)
            {
                result = values[0];
                resultQuality.OpcQualityBits = values[0].OpcQuality;
            }

            if (result == null)
                return new PinValue(null, new PinQuality(OpcQualityBits.Uncertain), end);
            resultQuality = GetPinQuality(resultQuality, settings);
            if (settings.ConvertBadValuesToNull && (resultQuality.IsBad || resultQuality.IsUncertain))
                return new PinValue(null, resultQuality, end);

            return new PinValue(result.Value, resultQuality, result.Time);
        }

        /// <summary>
        /// Returns the first non-ignored sample in [start, end]. IncludeIntervalBounds can fall
        /// back to the first sample, and the result keeps that sample's time.
        /// </summary>
        private PinValue FirstValueWorkUp(List<PinValue> values, ref DateTime start, ref DateTime end, object workUpParameter, ProcessingSettings settings)
        {
            DateTime startCopy = start;
            DateTime endCopy = end;

            if (values.Count == 0)
                return new PinValue(null, new PinQuality(OpcQualityBits.Uncertain), endCopy);

            int index  = values.FindIndex(value => GetSetting(settings, value).IgnoreValues == IgnoreValues.No && value.Time >= startCopy && value.Time <= endCopy);

            if (index == -1 && settings.IncludeIntervalBounds && !values[0].LastSession)
                index = 0;

            if (index == -1)
                return new PinValue(null, new PinQuality(OpcQualityBits.Uncertain), endCopy);

            // When the first sample lies before start and is only a bound, the quality comes from
            // the second sample. It does not come from the chosen sample.
            PinQuality quality = values[0].Time >= start || values.Count == 1 ? 
                GetPinQuality(values[0].Quality, settings) :
                GetPinQuality(values[1].Quality, settings);
            if (settings.ConvertBadValuesToNull && (quality.IsBad || quality.IsUncertain))
                return new PinValue(null, quality, endCopy);
            return new PinValue(values[index].Value, quality, values[index].Time);
        }

        /// <summary>
        /// Returns the last non-ignored sample in [start, end], with the same bound fallback and
        /// null handling as FirstValueWorkUp.
        /// </summary>
        private PinValue LastValueWorkUp(List<PinValue> values, ref DateTime start, ref DateTime end, object workUpParameter, ProcessingSettings settings)
        {
            DateTime startCopy = start;
            DateTime endCopy = end;

            if (values.Count == 0)
                return new PinValue(null, new PinQuality(OpcQualityBits.Uncertain), endCopy);

            int index = values.FindLastIndex(value => GetSetting(settings, value).IgnoreValues == IgnoreValues.No && value.Time >= startCopy && value.Time <= endCopy);

            if (index == -1 && settings.IncludeIntervalBounds && !values[0].LastSession)
                index = 0;

            if (index == -1)
                return new PinValue(null, new PinQuality(OpcQualityBits.Uncertain), endCopy);

            // When the last sample lies after end, the quality comes from the one before it.
            PinQuality quality = values[values.Count - 1].Time <= endCopy || values.Count == 1 ?
                GetPinQuality(values[values.Count - 1].Quality, settings) :
                GetPinQuality(values[values.Count - 2].Quality, settings);
            if (settings.ConvertBadValuesToNull && (quality.IsBad || quality.IsUncertain))
                return new PinValue(null, quality, endCopy);
            return new PinValue(values[index].Value, quality, values[index].Time);
        }

        /// <summary>
        /// Turns one sample quality into a result quality. Good stays Good. A code with no setting
        /// also becomes Good. Otherwise the setting's ResultQuality chooses to inherit the quality
        /// or force Bad, Uncertain or Good. Any other ResultQuality leaves Good.
        /// </summary>
        private PinQuality GetPinQuality(PinQuality quality, ProcessingSettings settings)
        {
            PinQuality result = new PinQuality(OpcQualityBits.Good);
            if (quality.IsGood)
                return result;

            var setting = settings.GetSetting(quality.Code);
            if (setting == null)
                return result;

            if (setting.ResultQuality == ResultQualityType.Inheritance)
                result = quality;
            if (setting.ResultQuality == ResultQualityType.Bad)
                result = new PinQuality(OpcQualityBits.Bad);
            if (setting.ResultQuality == ResultQualityType.Uncertain)
                result = new PinQuality(OpcQualityBits.Uncertain);
            if (setting.ResultQuality == ResultQualityType.Good)
                result = new PinQuality(OpcQualityBits.Good);

            return result;
        }
    
        /// <summary>
        /// Folds the qualities of non-null samples in [start, end] into one. Only the last
        /// LastSession, last uncertain and last bad sample in the list are checked, each mapped
        /// through its setting. Uncertain and bad samples can only lower the result. For example, a
        /// bad sample whose setting maps to Uncertain, among good samples, gives Uncertain.
        /// </summary>
        private PinQuality GetPinQuality(List<PinValue> values, DateTime start, DateTime end,  ProcessingSettings settings)
        {
            bool hasLastSession = false;
            bool hasBadValue = false;
            bool hasUncertainValue = false;
            PinValue badValue = null;
            PinValue uncertainValue = null;
            PinValue lastSessionValue = null;

            foreach (var value in values)
            {
                if (value.Value != null && value.Time >= start && value.Time <= end)
                {
                    if (value.LastSession)
                    {
                        hasLastSession = true;
                        lastSessionValue = value;
                    }
                    if (value.Quality.IsBad)
                    {
                        hasBadValue = true;
                        badValue = value;
                    }
                    if (value.Quality.IsUncertain)
                    {
                        hasUncertainValue = true;
                        uncertainValue = value;
                    }
                }
            }

            PinQuality result = new PinQuality(OpcQualityBits.Good);
            // The LastSession sample's mapped quality is the starting point, and the later checks
            // can only lower it.
            if (hasLastSession)
                result = GetPinQuality(lastSessionValue.Quality, settings);

            if (hasUncertainValue)
            {
                var q = GetPinQuality(uncertainValue.Quality, settings);
                if (q.IsBad)
                    result = new PinQuality(OpcQualityBits.Bad);
                if (result.IsGood && q.IsUncertain)
                    result = q;
            }
            // A bad sample mapped to Uncertain lowers only a Good result, so a Bad result set
            // earlier stays Bad.
            if (hasBadValue)
            {
                var q = GetPinQuality(badValue.Quality, settings);
                if (q.IsBad)
                    result = new PinQuality(OpcQualityBits.Bad);
                if (result.IsGood && q.IsUncertain)
                    result = new PinQuality(OpcQualityBits.Uncertain);
            }
            return result;
        }
        #endregion
        #endregion private
    }
}
