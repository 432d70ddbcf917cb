/*
 * Attached properties that correct a DatePicker's SelectedDate whenever it changes. FallbackValue
 * fills an emptied selection with a preset date. UseAdequateDates hooks a handler that keeps the
 * date inside the display range, further bounded to 1900 through 2099, and can black out days
 * after today. ResetToNullIfDateIsNotAdequate chooses whether an out-of-range date becomes the
 * fallback or the nearest bound. Each handler assigns SelectedDate, which raises
 * SelectedDateChanged again, so both share a private per-picker flag that makes the nested call
 * return at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Forward.Toolkit.Extensions;

namespace Forward.Toolkit.WPF.Controls.Behaviors
{
	public static class DateTimeBehavior
	{
		/// <summary>
		/// Set only while a correction runs; while it is true, both SelectedDateChanged handlers
		/// here return without acting, so a correction made by one is not reprocessed by either.
		/// </summary>
		private static readonly DependencyProperty UpdatingDateProperty = DependencyProperty.RegisterAttached("UpdatingDate", typeof(bool), typeof(DateTimeBehavior), new UIPropertyMetadata(false));

		/// <summary>
		/// Default null; a non-null value subscribes the fallback handler to SelectedDateChanged,
		/// and null unsubscribes it.
		/// </summary>
		public static readonly DependencyProperty FallbackValueProperty =
			DependencyProperty.RegisterAttached("FallbackValue", typeof(DateTime?), typeof(DateTimeBehavior), new UIPropertyMetadata(null, OnFallbackValuePropertyChanged));

		/// <summary>
		/// Defaults to true: an out-of-range date is replaced by FallbackValue, which is null when
		/// none is set, instead of being clamped to the nearest bound.
		/// </summary>
		public static readonly DependencyProperty ResetToNullIfDateIsNotAdequateProperty =
			DependencyProperty.RegisterAttached("ResetToNullIfDateIsNotAdequate", typeof(bool), typeof(DateTimeBehavior), new UIPropertyMetadata(true));

		/// <summary>
		/// Default false; true subscribes the clamping handler and false unsubscribes it.
		/// </summary>
		public static readonly DependencyProperty UseAdequateDatesProperty =
			DependencyProperty.RegisterAttached("UseAdequateDates", typeof(bool), typeof(DateTimeBehavior), new UIPropertyMetadata(false, OnUseAdequateDatesPropertyChanged));

		/// <summary>
		/// Read only inside the clamping handler, so a change takes effect at the next
		/// SelectedDateChanged and only while UseAdequateDates is on.
		/// </summary>
		public static readonly DependencyProperty BlackoutDatesInFutureProperty =
			DependencyProperty.RegisterAttached("BlackoutDatesInFuture", typeof(bool), typeof(DateTimeBehavior), new UIPropertyMetadata(false));

		private static readonly DateTime _20CenturyStartDateTime = new DateTime(1900, 1, 1);

		private static readonly DateTime _21CenturyEndDateTime = new DateTime(2099, 12, 31, 23, 59, 59);

		private static bool GetUpdatingDate(DatePicker obj)
		{
			return (bool)obj.GetValue(UpdatingDateProperty);
		}

		private static void SetUpdatingDate(DatePicker obj, bool value)
		{
			obj.SetValue(UpdatingDateProperty, value);
		}

		public static DateTime? GetFallbackValue(DependencyObject obj)
		{
			return (DateTime?)obj.GetValue(FallbackValueProperty);
		}

		public static void SetFallbackValue(DependencyObject obj, DateTime? value)
		{
			obj.SetValue(FallbackValueProperty, value);
		}

		private static void OnFallbackValuePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			NullObject.IfIsOfType<DatePicker>(
				obj,
				x =>
				{
					if (e.NewValue == null)
					{
						x.SelectedDateChanged -= FallbackValue_SelectedDateChanged;
						return;
					}

					x.SelectedDateChanged += FallbackValue_SelectedDateChanged;
				});
		}

		private static void FallbackValue_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
		{
			NullObject.IfIsOfType<DatePicker>(
				sender,
				x =>
				{
					if (!GetUpdatingDate(x))
					{
						SetUpdatingDate(x, true);
						try
						{
							// A date the user picked is kept; only an empty selection is filled.
							if (!x.SelectedDate.HasValue)
							{
								x.SelectedDate = GetFallbackValue(x);
							}
						}
						finally
						{
							// Cleared in finally so an exception from the setter does not leave
							// this picker's handlers switched off.
							SetUpdatingDate(x, false);
						}
					}
				});
		}

		public static bool GetResetToNullIfDateIsNotAdequate(DependencyObject obj)
		{
			return (bool)obj.GetValue(ResetToNullIfDateIsNotAdequateProperty);
		}

		public static void SetResetToNullIfDateIsNotAdequate(DependencyObject obj, bool value)
		{
			obj.SetValue(ResetToNullIfDateIsNotAdequateProperty, value);
		}

		public static bool GetUseAdequateDates(DependencyObject obj)
		{
			return (bool)obj.GetValue(UseAdequateDatesProperty);
		}

		public static void SetUseAdequateDates(DependencyObject obj, bool value)
		{
			obj.SetValue(UseAdequateDatesProperty, value);
		}

		private static void OnUseAdequateDatesPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			NullObject.IfIsOfType<DatePicker>(
				obj,
				x =>
				{
					if ((bool)e.NewValue)
					{
						x.SelectedDateChanged += DatePickerValueChanged;
					}
					else
					{
						x.SelectedDateChanged -= DatePickerValueChanged;
					}
				});
		}

		/// <summary>
		/// Clamps the selected date to the display range, limited further to 1900-01-01 through
		/// 2099-12-31 23:59:59. With BlackoutDatesInFuture, the range ends with today and every day
		/// from tomorrow onward is blacked out again on each change, once the date is corrected.
		/// </summary>
		private static void DatePickerValueChanged(object sender, SelectionChangedEventArgs e)
		{
			NullObject.IfIsOfType<DatePicker>(
				sender,
				x =>
				{
					if (!GetUpdatingDate(x))
					{
						SetUpdatingDate(x, true);
						try
						{
							var tomorrow = DateTime.Today.Add(TimeSpan.FromDays(1));

							// Every blackout range is removed, including any set elsewhere, so the
							// assignments below cannot hit a blacked-out day; the future range is
							// added back at the end.
							x.BlackoutDates.Clear();

							var start = x.DisplayDateStart ?? DateTime.MinValue;
							var end = x.DisplayDateEnd ?? DateTime.MaxValue;
							// With future dates blacked out, end becomes one second before
							// tomorrow's midnight, so any time today still fits; an earlier
							// display end is kept.
							if (GetBlackoutDatesInFuture(x) && end >= tomorrow) end = tomorrow.AddSeconds(-1);

							if (start < _20CenturyStartDateTime)
							{
								start = _20CenturyStartDateTime;
							}
							// An end before the start, such as a display end before 1900,
							// collapses the range onto the start, and the else-if keeps that end
							// from being capped afterwards.
							if (end < start)
							{
								end = start;
							}
							else if (end > _21CenturyEndDateTime)
							{
								end = _21CenturyEndDateTime;
							}

							if (x.SelectedDate.HasValue)
							{
								if (x.SelectedDate.Value < start)
								{
									// Example: a selection one day before start becomes
									// FallbackValue, which may be null, when this returns true,
									// and start itself otherwise.
									if (GetResetToNullIfDateIsNotAdequate(x))
									{
										x.SelectedDate = GetFallbackValue(x);
									}
									else
									{
										x.SelectedDate = start;
									}
								}
								else if (x.SelectedDate.Value > end)
								{
									if (GetResetToNullIfDateIsNotAdequate(x))
									{
										x.SelectedDate = GetFallbackValue(x);
									}
									else
									{
										x.SelectedDate = end;
									}
								}
							}

							// Added after the correction: a blackout range may not hold the selected date.
							if (GetBlackoutDatesInFuture(x)) x.BlackoutDates.Add(new CalendarDateRange(tomorrow, DateTime.MaxValue));
						}
						finally
						{
							SetUpdatingDate(x, false);
						}
					}
				});
		}

		public static bool GetBlackoutDatesInFuture(DependencyObject obj)
		{
			return (bool)obj.GetValue(BlackoutDatesInFutureProperty);
		}

		public static void SetBlackoutDatesInFuture(DependencyObject obj, bool value)
		{
			obj.SetValue(BlackoutDatesInFutureProperty, value);
		}
	}
}
