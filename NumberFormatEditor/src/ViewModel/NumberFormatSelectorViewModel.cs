/*
 * Drives an editor for the number format of one FormatTarget chosen from a list, offering a preset
 * list plus editing of each format section. A watcher follows the target's NumberFormat. Each time
 * that object is replaced, the view model moves its PropertyChanged subscription to the new
 * object. On a format string change it picks the matching preset or the Custom entry and makes the
 * four NumberFormatPart children reload. Each part decodes one section (positive, negative, zero,
 * empty) into editable fields and rebuilds the section text into a private working copy as the
 * fields change; the copy reaches the target only through OKCommand. Choosing any preset other
 * than Custom writes its string straight into the target.
 */
using Core.Utils;
using Core.Utils.StringFormat;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using NumberFormatEditor.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace NumberFormatEditor.ViewModel
{

	/// <summary>
	/// This class contains properties that a View can data bind to.
	/// <para>
	/// See http://www.galasoft.ch/mvvm
	/// </para>
	/// </summary>
	public sealed class NumberFormatSelectorViewModel : ViewModelBase
	{
		/// <summary>
		/// Immutable preset entry shown in the selector; the Custom entry carries a null
		/// FormatString and acts as a placeholder that never writes to the target.
		/// </summary>
		public class DefaultNumberFormat
		{

			[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Needed like this for XAML")]
			public string Caption { get; private set; }

			[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Needed like this for XAML")]
			public string FormatString { get; private set; }

			[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Needed like this for XAML")]
			public bool IsStandard { get; private set; }

			internal DefaultNumberFormat(string Caption, string FormatString, bool IsStandard)
			{
				this.Caption = Caption;
				this.FormatString = FormatString;
				this.IsStandard = IsStandard;
			}
		}

		/// <summary>
		/// The FormatAsNumber currently subscribed to, kept so the handler can be removed when the
		/// target's format is replaced or on Cleanup.
		/// </summary>
		private FormatAsNumber numberFormat;
		private readonly NotifyWatcher<NumberFormatSelectorViewModel> watcher;

		/// <summary>
		/// Receives the new value of Target.Format.NumberFormat. The old subscription is removed
		/// before the new one is added so a replaced format stops pushing updates. The final call
		/// with a null property name forces the full refresh path.
		/// </summary>
		private void NumberFormatChanged(object newValue)
		{
			if (this.numberFormat != null)
			{
				this.numberFormat.PropertyChanged -= NumberFormatPropertyChanged;
			}
			this.numberFormat = (FormatAsNumber)newValue;
			if (this.numberFormat != null)
			{
				this.numberFormat.PropertyChanged += NumberFormatPropertyChanged;
			}
			NumberFormatPropertyChanged(this.numberFormat, new PropertyChangedEventArgs(null));
		}

		private void NumberFormatPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (numberFormat == null)
			{
				return;
			}
			// A null property name stands for a change of everything, so the preset match is
			// redone then as well as on FormatString changes. The match ignores case, so
			// "standard" selects the Standard preset; a string with no preset, such as "0.000",
			// selects Custom, which writes nothing back.
			if (e.PropertyName == null || e.PropertyName == nameof(numberFormat.FormatString))
			{
				var preset = DefaultFormats.FirstOrDefault(f => string.Equals(f.FormatString, numberFormat.FormatString, StringComparison.CurrentCultureIgnoreCase));
				if (preset != null)
				{
					SelectedNumberFormat = preset;
				}
				else
				{
					SelectedNumberFormat = CustomFormat;
				}
			}
			// All four parts reload on any property change of the format, not only on
			// FormatString.
			Positive.Changed();
			Negative.Changed();
			Zero.Changed();
			Empty.Changed();
		}

		private void RaiseValueTypeChanged(object newValue)
		{
			RaisePropertyChanged(() => ValueType);
		}

		/// <summary>
		/// Derived from the target rather than stored: no target gives DBDefault, UseDBDefault
		/// counts only when DatabaseDefault is non-empty, then AsTime gives Time, else Numeric. The
		/// setter writes the flags and raises the change only if the derived value moved, so
		/// choosing DBDefault on a target with an empty DatabaseDefault raises nothing here.
		/// </summary>
		public SourceValueType ValueType
		{
			get
			{
				if (_Target == null)
				{
					return SourceValueType.DBDefault;
				}
				else if (_Target.UseDBDefault && !string.IsNullOrEmpty(_Target.DatabaseDefault))
				{
					return SourceValueType.DBDefault;
				}
				else if (_Target.Format.AsTime)
				{
					return SourceValueType.Time;
				}
				return SourceValueType.Numeric;
			}
			set
			{
				if (_Target == null)
				{
					return;
				}
				var old = ValueType;
				switch (value)
				{
					case SourceValueType.DBDefault:
						_Target.UseDBDefault = true;
						break;
					case SourceValueType.Numeric:
						_Target.UseDBDefault = false;
						_Target.Format.AsTime = false;
						break;
					case SourceValueType.Time:
						_Target.UseDBDefault = false;
						_Target.Format.AsTime = true;
						break;
					default:
						break;
				}
				if (old != ValueType)
				{
					RaisePropertyChanged(() => ValueType);
				}
			}
		}

		private ObservableCollection<FormatTarget> _Targets;
		public ObservableCollection<FormatTarget> Targets
		{
			get
			{
				return _Targets;
			}
			set
			{
				// Editing needs exactly one target; any other count, including zero or a null
				// collection, clears Target.
				if (Set(() => Targets, ref _Targets, value))
				{
					RaisePropertyChanged(() => CopyFromTargets);
					Target = _Targets != null && _Targets.Count == 1 ? Targets[0] : null;
				}
			}
		}

		/// <summary>
		/// Builds a new list on each read, holding every target except the current one as sources
		/// for CopyFromCommand; empty when there are no targets.
		/// </summary>
		public IList<FormatTarget> CopyFromTargets
		{
			get
			{
				if (_Targets == null)
				{
					return new List<FormatTarget>();
				}
				return _Targets.Where(t => t != _Target).ToList();
			}
		}

		private FormatTarget _Target;
		public FormatTarget Target
		{
			get
			{
				return _Target;
			}
			set
			{
				// ValueType and CopyFromTargets both depend on the current target, so they are
				// re-announced whenever it changes.
				if (Set(() => Target, ref _Target, value))
				{
					RaisePropertyChanged(() => ValueType);
					RaisePropertyChanged(() => CopyFromTargets);
				}
			}
		}


		[System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE0051:Remove unused private members", Justification = "False alarm, used in XAML")]
		public List<DefaultNumberFormat> DefaultFormats { get; private set; }

		// Standard format
		DefaultNumberFormat StandardFormat;

		// Special format that is used in custom cases
		DefaultNumberFormat CustomFormat;

		/// <summary>
		/// Shortcut used by the parts; null when no target is selected, which the part members
		/// check first.
		/// </summary>
		internal FormatAsNumber NumberFormat
		{
			get
			{
				return _Target == null ? null : _Target.Format.NumberFormat;
			}
		}

		public NumberFormatPart Positive { get; private set; }
		public NumberFormatPart Negative { get; private set; }
		public NumberFormatPart Zero { get; private set; }
		public NumberFormatPart Empty { get; private set; }

		private HorizontalAlignment _Alignment;
		public HorizontalAlignment Alignment
		{
			get
			{
				return _Alignment;
			}

			set
			{
				Set(() => Alignment, ref _Alignment, value);
			}
		}

		private DefaultNumberFormat _SelectedNumberFormat;
		public DefaultNumberFormat SelectedNumberFormat
		{
			get
			{
				return _SelectedNumberFormat;
			}
			set
			{
				if (Set(() => SelectedNumberFormat, ref _SelectedNumberFormat, value))
				{
					// Selecting Custom only records the choice, leaving the target's string for
					// section editing; any other preset overwrites the whole format string.
					// Reselecting the current preset writes nothing, because Set reports no
					// change.
					if (SelectedNumberFormat == CustomFormat)
					{
						return;
					}
					if (_Target == null)
					{
						return;
					}
					_Target.Format.NumberFormat.FormatString = SelectedNumberFormat.FormatString;
				}
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE0051:Remove unused private members", Justification = "False alarm, used in XAML")]
		public ICommand CopyFromCommand { get; private set; }

		public NumberFormatSelectorViewModel()
		{
			watcher = new NotifyWatcher<NumberFormatSelectorViewModel>(this);
			// Handlers are attached by property path through Target; NumberFormatChanged casts
			// what it receives to FormatAsNumber. The other three paths all feed ValueType, whose
			// getter reads AsTime, DatabaseDefault and UseDBDefault.
			watcher.Add(x => x.Target.Format.NumberFormat, NumberFormatChanged);
			watcher.Add(x => x.Target.Format.AsTime, RaiseValueTypeChanged);
			watcher.Add(x => x.Target.DatabaseDefault, RaiseValueTypeChanged);
			watcher.Add(x => x.Target.UseDBDefault, RaiseValueTypeChanged);

			// Copies the whole format of another target. UseDBDefault is taken over only when this
			// target has its own non-empty DatabaseDefault, so a target without a default is not
			// flagged to use one. It can execute only with both a source and a current target.
			CopyFromCommand = new RelayCommand<FormatTarget>(
				t =>
				{
					_Target.Format.Assign(t.Format);
					_Target.UseDBDefault = t.UseDBDefault && !string.IsNullOrEmpty(_Target.DatabaseDefault);
				},
				t =>
				{
					return t != null && _Target != null;
				});

			// Order matters: the first entry becomes StandardFormat and the last becomes
			// CustomFormat, so new presets belong between them.
			DefaultFormats = new List<DefaultNumberFormat>();
			DefaultFormats.Add(new DefaultNumberFormat("Standard (two decimals)", "Standard", true));
			DefaultFormats.Add(new DefaultNumberFormat("One decimal: #,##0.0", "#,##0.0", false));
			DefaultFormats.Add(new DefaultNumberFormat("No decimals: #,##0", "#,##0", false));
			DefaultFormats.Add(new DefaultNumberFormat(@"Two decimals: #,##0.#0;""(""#,##0.#0"")""", @"#,##0.#0;""(""#,##0.#0"")""", false));
			DefaultFormats.Add(new DefaultNumberFormat(@"One decimal: #,##0;""(""#,##0"")""", @"#,##0;""(""#,##0"")""", false));
			DefaultFormats.Add(new DefaultNumberFormat(@"No decimals: #,##0;""(""#,##0"")""", @"#,##0;""(""#,##0"")""", false));
			DefaultFormats.Add(new DefaultNumberFormat("General number", "General number", false));
			DefaultFormats.Add(new DefaultNumberFormat("Percent", "Percent", false));
			DefaultFormats.Add(new DefaultNumberFormat("Currency", "Currency", false));
			DefaultFormats.Add(new DefaultNumberFormat("Custom", null, false));

			StandardFormat = DefaultFormats[0];
			CustomFormat = DefaultFormats[DefaultFormats.Count - 1];

			// The third argument is the section index into the format (0 positive, 1 negative, 2
			// zero, 3 empty) and the fourth the sample value previewed; the empty section previews
			// null.
			Positive = new NumberFormatPart("Positive", this, 0, 1234.56);
			Negative = new NumberFormatPart("Negative", this, 1, -1234.56);
			Zero = new NumberFormatPart("Zero", this, 2, 0);
			Empty = new NumberFormatPart("Empty", this, 3, null);
		}

		/// <summary>
		/// Detaches the watcher and the format subscription so the format's event no longer
		/// references this view model.
		/// </summary>
		public override void Cleanup()
		{
			base.Cleanup();
			watcher.Cleanup();
			if (this.numberFormat != null)
			{
				this.numberFormat.PropertyChanged -= NumberFormatPropertyChanged;
			}
		}

		/// <summary>
		/// Editor for one section of the owner's format. LoadWorkFormat copies the owner's format
		/// into workNumberFormat and decodes this section into the fields. Every field change
		/// rebuilds the section text into that copy and refreshes WorkExample, while Example keeps
		/// showing the owner's saved format. OKCommand writes the copy back, CancelCommand reloads
		/// from the owner, and ClearPartCommand empties the section in the owner directly.
		/// </summary>
		[DebuggerDisplay("{Header}")]
		public sealed class NumberFormatPart : ViewModelBase
		{
			private readonly NumberFormatSelectorViewModel owner;
			public string Header { get; private set; }

			// Null for the part that shows empty values
			private readonly double? exampleNumber;

			private string _LeadingText;
			private bool _ThousandSeparator;
			private int _MinimumDigits;
			private int _MinimumDecimals;
			private int _MaximumDecimals;
			private string _TrailingText;
			private bool _Percent;
			private double _UnitSize;

			/// <summary>
			/// Called by the owner on any change of its format; pending edits are discarded by
			/// reloading from the owner.
			/// </summary>
			internal void Changed()
			{
				LoadWorkFormat();
				RaisePropertyChanged(() => Example);
				RaisePropertyChanged(() => InUse);
			}

			/// <summary>
			/// Runs after each field change. A section string is stored and announced only when it
			/// differs, and it goes into the working copy, never the owner.
			/// </summary>
			private void WorkPropertyChanged()
			{
				var newFormatString = GetNumberFormatString();
				if (newFormatString != workNumberFormat[partIndex])
				{
					workNumberFormat[partIndex] = newFormatString;
					RaisePropertyChanged(() => WorkExample);
				}
			}

			/// <summary>
			/// For a Special format type a part is in use only when its section is non-empty; for
			/// other types only the positive part, index 0, counts.
			/// </summary>
			public bool InUse
			{
				get
				{
					if (owner.NumberFormat == null)
					{
						return false;
					}
					if (owner.NumberFormat.FormatType == FormatAsNumber.NumberFormatType.Special)
					{
						return !string.IsNullOrEmpty(owner.NumberFormat[partIndex]);
					}
					return partIndex == 0;
				}
			}

			/// <summary>
			/// Preview of the sample value under the owner's saved format; a FormatException shows
			/// nothing instead of failing the binding.
			/// </summary>
			public string Example
			{
				get
				{
					if (owner.NumberFormat == null)
					{
						return null;
					}

					try
					{
						return owner.NumberFormat.FormatNumber(exampleNumber);
					}
					catch (FormatException)
					{
						return null;
					}
				}
			}

			/// <summary>
			/// Same preview against the unsaved working copy; null until LoadWorkFormat has run
			/// with a target.
			/// </summary>
			public string WorkExample
			{
				get
				{
					try
					{
						if (workNumberFormat == null)
						{
							return null;
						}
						return workNumberFormat.FormatNumber(exampleNumber);
					}
					catch (FormatException)
					{
						return null;
					}
				}
			}

			[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Needed like this for XAML")]
			public string LeadingText
			{
				get
				{
					return _LeadingText;
				}
				set
				{
					if (Set(() => LeadingText, ref _LeadingText, value))
					{
						WorkPropertyChanged();
					}
				}
			}

			[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Needed like this for XAML")]
			public bool ThousandSeparator
			{
				get
				{
					return _ThousandSeparator;
				}
				set
				{
					if (Set(() => ThousandSeparator, ref _ThousandSeparator, value))
					{
						WorkPropertyChanged();
					}
				}
			}

			[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Needed like this for XAML")]
			public int MinimumDigits
			{
				get
				{
					return _MinimumDigits;
				}
				set
				{
					if (Set(() => MinimumDigits, ref _MinimumDigits, value))
					{
						WorkPropertyChanged();
					}
				}
			}

			[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Needed like this for XAML")]
			public int MinimumDecimals
			{
				get
				{
					return _MinimumDecimals;
				}
				set
				{
					if (Set(() => MinimumDecimals, ref _MinimumDecimals, value))
					{
						WorkPropertyChanged();
					}
				}
			}

			[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Needed like this for XAML")]
			public int MaximumDecimals
			{
				get
				{
					return _MaximumDecimals;
				}
				set
				{
					if (Set(() => MaximumDecimals, ref _MaximumDecimals, value))
					{
						WorkPropertyChanged();
					}
				}
			}

			[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Needed like this for XAML")]
			public string TrailingText
			{
				get
				{
					return _TrailingText;
				}
				set
				{
					if (Set(() => TrailingText, ref _TrailingText, value))
					{
						WorkPropertyChanged();
					}
				}
			}

			[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Needed like this for XAML")]
			public bool Percent
			{
				get
				{
					return _Percent;
				}
				set
				{
					if (Set(() => Percent, ref _Percent, value))
					{
						WorkPropertyChanged();
					}
				}
			}

			[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Needed like this for XAML")]
			public double UnitSize
			{
				get
				{
					return _UnitSize;
				}
				set
				{
					if (Set(() => UnitSize, ref _UnitSize, value))
					{
						WorkPropertyChanged();
						// Any real unit size change turns percent off, since scaling commas are
						// written only while Percent is off.
						Percent = false;
					}
				}
			}

			/// <summary>
			/// Rebuilds one section from the fields in the order leading text, integer digits,
			/// scaling commas, decimals, percent sign, trailing text, which is the order
			/// DecodeNumberformatString reads. The empty section, index 3, is only its leading
			/// text, unquoted.
			/// </summary>
			private string GetNumberFormatString()
			{
				if (partIndex == 3)
				{
					// Empty
					return LeadingText;
				}
				var sb = new StringBuilder();
				if (!string.IsNullOrEmpty(LeadingText))
				{
					sb.Append(StringHelper.Quote(LeadingText, '\"'));
				}

				if (ThousandSeparator)
				{
					sb.Append("#,");
				}
				// The '#' padding makes the integer pattern the next multiple of three above
				// MinimumDigits: 2 gives "#00", 3 gives "###000".
				sb.Append(new string('#', 3 - MinimumDigits % 3)).Append(new string('0', MinimumDigits)); // 12 = "#,##0" 345 = "#,##0"
				if (MinimumDigits > 0 && ThousandSeparator)
				{
					// Walks back from the last zero in steps of three and puts a group separator
					// before each run of three zeros, so "#,##0000" becomes "#,##0,000". The
					// loop stops at the first position that is not a zero.
					for (int i = sb.Length - 3; i > 0 && sb[i] == '0'; i -= 3)
					{
						sb.Insert(i, ',');
					}
				}

				// Scaling is one trailing comma per factor of 1000. UnitSize 1000 with separators
				// and one minimum digit ends as "#,##0,." once the point below is added; the
				// decoder treats commas as scaling only when a '.' follows them.
				if (UnitSize > 1 && !Percent)
				{
					sb.Append(new string(',', (int)Math.Log(UnitSize, 1000)));
				}
				// If we have MinimumDecimals and MaximumDecimals we assume the number has at least one integer and that we need to display a decimal point
				// otherwise we need to check that
				if (MinimumDecimals > 0 || MaximumDecimals > 0)
				{
					// MinimumDecimals zeros, then '#' up to MaximumDecimals: Min 1, Max 3 gives
					// ".0##". A maximum below the minimum leaves only the zeros.
					sb.Append('.').Append(new string('0', MinimumDecimals)); // 345.67 = "#,##0.00"
					if (MaximumDecimals > MinimumDecimals)
					{
						sb.Append(new string('#', MaximumDecimals - MinimumDecimals));
					}
				}
				else if (UnitSize > 1)
				{
					// Since the unitsize contains commas no decimal point was inserted, but we need one
					sb.Append('.');
				}
				if (Percent)
				{
					sb.Append('%');
				}
				if (!string.IsNullOrEmpty(TrailingText))
				{
					sb.Append(StringHelper.Quote(TrailingText, '\"'));
				}

				return sb.ToString();
			}

			/// <summary>
			/// Reads literal text from position up to the next format character (;#%0,.) or the
			/// end, which the loop sees as '\0'. Quoted runs in ' or " are unquoted by UnQuote, and
			/// a backslash makes the following character literal even if it is a format character.
			/// Position is left on the stopping character.
			/// </summary>
			private string GetLiteralStr(string s, ref int position)
			{
				var result = new StringBuilder();
				char c = s.CharOrDefault(position);
				while (c != default(char) && !";#%0,.".Contains(c))
				{
					if (c == '\'' || c == '\"')
					{
						result.Append(s.UnQuote(ref position, c));
						c = s.CharOrDefault(position);
					}
					else
					{
						if (c == '\\')
						{
							c = s.Advance(ref position, 1);
						}
						if (c != default(char))
						{
							result.Append(c);
							c = s.Advance(ref position, 1);
						}
					}
				}
				return result.ToString();
			}

			/// <summary>
			/// Parses one section back into the fields. In the integer run, zeros count toward
			/// MinimumDigits and '#' is skipped. Commas directly followed by '.' set UnitSize to
			/// 1000 raised to their count; any other comma turns on ThousandSeparator. So
			/// "#,##0,.00" gives ThousandSeparator, MinimumDigits 1, UnitSize 1000 and two fixed
			/// decimals. A '%' is accepted before the digits or after the decimals, and anything
			/// after the trailing literal, such as ';', is ignored.
			/// </summary>
			private void DecodeNumberformatString(string formatString)
			{
				int position = 0;
				LeadingText = GetLiteralStr(formatString, ref position);
				var nTS = false;
				var nP = false;
				int nInt = 0;
				int nFracMin = 0;
				int nFracMax = 0;
				double nUS = 1;
				char c = formatString.CharOrDefault(position);
				if (c == '%')
				{
					nP = true;
					c = formatString.Advance(ref position, 1);
				}
				while (c == '#' || c == ',' || c == '0')
				{
					var ch = c;
					c = formatString.Advance(ref position, 1);
					if (ch == ',')
					{
						int count = 1;
						while (c == ',')
						{
							c = formatString.Advance(ref position, 1);
							count++;
						}
						if (c == '.')
						{
							nUS = Math.Pow(1000, count);
						}
						else
						{
							nTS = true;
						}
					}
					else if (ch == '0')
					{
						nInt++;
					}
				}
				if (c == '.')
				{
					c = formatString.Advance(ref position, 1);
					while (c == '#' || c == '0')
					{
						if (c == '0')
						{
							nFracMin++;
							nFracMax++;
						}
						else
						{
							nFracMax++;
						}

						c = formatString.Advance(ref position, 1);
					}
				}
				if (c == '%')
				{
					nP = true;
					c = formatString.Advance(ref position, 1);
				}
				TrailingText = GetLiteralStr(formatString, ref position);
				// Unit size is set before Percent because its setter clears Percent whenever the
				// unit size changes.
				UnitSize = nUS;
				Percent = nP;
				ThousandSeparator = nTS;
				MinimumDigits = nInt;
				MinimumDecimals = nFracMin;
				MaximumDecimals = nFracMax;
			}

			[System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE0051:Remove unused private members", Justification = "False alarm, used in XAML")]
			public ICommand CancelCommand { get; private set; }

			[System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE0051:Remove unused private members", Justification = "False alarm, used in XAML")]
			public ICommand OKCommand { get; private set; }

			[System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE0051:Remove unused private members", Justification = "False alarm, used in XAML")]
			public ICommand ClearPartCommand { get; private set; }

			[System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE0051:Remove unused private members", Justification = "False alarm, used in XAML")]
			public IList<double> UnitSizes { get; private set; }

			/// <summary>
			/// Decodes this section from a fresh copy of the owner's format. An empty negative
			/// section starts from the positive one with a leading "-", and an empty zero section
			/// from the positive one; the empty section has no fallback. The prefixed LeadingText
			/// always differs from the decoded one, so its setter writes the minus-signed section
			/// into the copy.
			/// </summary>
			private void LoadWorkFormat()
			{
				if (owner.NumberFormat == null)
				{
					return;
				}
				bool negative = false;
				workNumberFormat = new FormatAsNumber(owner.NumberFormat, true);
				var section = workNumberFormat[partIndex];
				if (string.IsNullOrEmpty(section))
				{
					if (partIndex == 1)
					{
						// If we don't have a format for the negative part, use the positive but prefix a minus sign
						section = workNumberFormat[0];
						negative = true;
					}
					else if (partIndex == 2)
					{
						// Use positive format for zero as a fallback
						section = workNumberFormat[0];
					}
				}
				DecodeNumberformatString(section);
				if (negative)
				{
					LeadingText = "-" + LeadingText;
				}
				RaisePropertyChanged(() => WorkExample);
			}

			/// <summary>
			/// Writes the entire working format string to the owner; the owner's change handler
			/// then re-picks the preset and reloads every part.
			/// </summary>
			private void SaveWorkFormat()
			{
				if (owner.NumberFormat == null)
				{
					return;
				}
				owner.NumberFormat.FormatString = workNumberFormat.FormatString;
			}

			/// <summary>
			/// Empties this section in a copy of the owner's format. If nothing is left, the
			/// Standard preset is selected, which writes its string unless Standard is already
			/// selected; otherwise the shortened string replaces the owner's.
			/// </summary>
			private void ClearPart()
			{
				if (owner.NumberFormat == null)
				{
					return;
				}
				var cleared = new FormatAsNumber(owner.NumberFormat, false);
				cleared[partIndex] = string.Empty;
				if (string.IsNullOrEmpty(cleared.FormatString))
				{
					owner.SelectedNumberFormat = owner.StandardFormat;
				}
				else
				{
					owner.NumberFormat.FormatString = cleared.FormatString;
				}
			}

			/// <summary>
			/// Null until LoadWorkFormat first runs with a target.
			/// </summary>
			private FormatAsNumber workNumberFormat;
			/// <summary>
			/// Serves as the section index into FormatAsNumber and selects the part-specific cases:
			/// 1 negative fallback, 2 zero fallback, 3 empty.
			/// </summary>
			private readonly int partIndex;

			[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Header used for debugging")]
			public NumberFormatPart(string Header, NumberFormatSelectorViewModel owner, int partIndex, double? exampleNumber)
			{
				this.Header = Header;
				this.partIndex = partIndex;
				this.owner = owner;
				this.UnitSizes = new List<double> { 1, 1000, 1000000 }.AsReadOnly();
				this.exampleNumber = exampleNumber;
				this.CancelCommand = new RelayCommand(LoadWorkFormat);
				this.OKCommand = new RelayCommand(SaveWorkFormat);
				this.ClearPartCommand = new RelayCommand(ClearPart);
			}
		}
	}
}
