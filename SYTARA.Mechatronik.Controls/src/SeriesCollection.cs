using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace SYTARA.Mechatronik.Controls
{
/// <summary>
/// Lets the property grid edit the series list.
/// </summary>
[Editor(typeof(CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]

public class SeriesCollection : Collection<Series>, INotifyPropertyChanged
{

	private myString LocalText = new myString();

    #region Properties
    public string Title
{
	get {return title;}
	set {title = value;}
}
    #endregion
	
    #region Methods
    /// <summary>
    /// Shown in the property grid as the series count followed by the localized text.
    /// </summary>
    public override string ToString()
{
	return Items.Count.ToString() + " " + LocalText.getLocalString("String5");
}

    /// <summary>
    /// These methods hide the base ones with new; the event wiring and notifications live in the
    /// overridden item methods, so calls through Collection&lt;Series&gt; or IList get them too.
    /// </summary>
    public new void Add(Series item)
{
	base.Add(item);
}

    protected override void InsertItem(int index, Series item)
{
	base.InsertItem(index, item);
	// Each added series forwards its own changes under the series' property name.
	item.PropertyChanged += series_PropertyChanged;
	OnPropertyChanged("Add");
}

    protected override void RemoveItem(int index)
{
	Series item = this[index];
	base.RemoveItem(index);
	item.PropertyChanged -= series_PropertyChanged;
	OnPropertyChanged("Remove");
}

    protected override void ClearItems()
{
	// Handlers are detached before base.ClearItems, while the items are still reachable.
	foreach (Series series in this)
	{
		series.PropertyChanged -= series_PropertyChanged;
	}

	base.ClearItems();
	OnPropertyChanged("Clear");
}

    private void series_PropertyChanged(object sender, PropertyChangedEventArgs e)
{
	OnPropertyChanged(e.PropertyName);
}

    public new bool Remove(Series item)
{
	return base.Remove(item);
}

    public new void Clear()
{
	base.Clear();
}
    #endregion
    #region Events
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
{
	if (PropertyChanged != null)
	{
		PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
	}
}
    #endregion
    #region Fields
    string title;
    #endregion
}
}
