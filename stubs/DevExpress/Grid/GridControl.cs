// Stands in for the commercial DevExpress GridControl: a plain WPF DataGrid shows the rows of
// ItemsSource, reports the selected row, filters by a "[Field] LIKE '%x%'" criteria string and
// refreshes on request.
using System;
using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public class GridControl : ContentControl
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(GridControl),
            new PropertyMetadata(null, (d, e) => ((GridControl)d).OnItemsSourceChanged((IEnumerable)e.NewValue)));

        private readonly DataGrid _grid;
        private AutoGenerateColumnsMode _autoGenerateColumns = AutoGenerateColumnsMode.AddNew;
        private TableView _view;
        private string _filterString;
        private Predicate<object> _filter;
        private object _selectedItem;

        public event SelectedItemChangedEventHandler SelectedItemChanged;

        public GridControl()
        {
            _grid = new DataGrid
            {
                AutoGenerateColumns = true,
                SelectionMode = DataGridSelectionMode.Single,
                SelectionUnit = DataGridSelectionUnit.FullRow,
                CanUserAddRows = false,
                CanUserDeleteRows = false
            };
            _grid.SelectionChanged += Grid_SelectionChanged;
            Content = _grid;
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public AutoGenerateColumnsMode AutoGenerateColumns
        {
            get => _autoGenerateColumns;
            set
            {
                _autoGenerateColumns = value;
                _grid.AutoGenerateColumns = value != AutoGenerateColumnsMode.None;
            }
        }

        public TableView View
        {
            get => _view;
            set
            {
                _view = value;
                _grid.IsReadOnly = value != null && !value.AllowEditing;
            }
        }

        public object SelectedItem => _grid.SelectedItem;

        /// <summary>
        /// "[Field] LIKE 'pattern'" with '' for a quote inside the pattern; % stands for any text and
        /// _ for one character, compared without regard to case. Empty or null shows all rows.
        /// </summary>
        public string FilterString
        {
            get => _filterString;
            set
            {
                _filterString = value;
                _filter = null;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    Match m = Regex.Match(value.Trim(), @"^\[(?<field>[^\]]+)\]\s+LIKE\s+'(?<pattern>(?:[^']|'')*)'$", RegexOptions.IgnoreCase);
                    if (!m.Success)
                        throw new ArgumentException("Nicht unterstützter Filter: " + value);
                    string feldname = m.Groups["field"].Value;
                    string pattern = m.Groups["pattern"].Value.Replace("''", "'");
                    Regex like = new Regex("^" + Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$",
                        RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    _filter = item =>
                    {
                        PropertyInfo p = item?.GetType().GetProperty(feldname);
                        object v = p?.GetValue(item);
                        return v != null && like.IsMatch(v.ToString());
                    };
                }
                ApplyFilter();
            }
        }

        public void RefreshData()
        {
            _grid.Items.Refresh();
        }

        private void OnItemsSourceChanged(IEnumerable source)
        {
            _grid.ItemsSource = source;
            ApplyFilter();
        }

        private void ApplyFilter()
        {
            // Lists without a filter are left alone, since not every source view can filter.
            if (_grid.ItemsSource != null && (_filter != null || _grid.Items.Filter != null))
                _grid.Items.Filter = _filter;
        }

        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes of controls inside the cells bubble up here as well.
            if (e.OriginalSource != _grid || ReferenceEquals(_selectedItem, _grid.SelectedItem))
                return;
            object old = _selectedItem;
            _selectedItem = _grid.SelectedItem;
            SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs(old, _selectedItem));
        }
    }
}
