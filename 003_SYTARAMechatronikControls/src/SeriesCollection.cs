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
    /// These methods hide the base ones with new, so calls through Collection&lt;Series&gt; or
    /// IList skip the event wiring and notifications.
    /// </summary>
    public new void Add(Series item)
{
	base.Add(item);
	// Each added series forwards its own changes under the series' property name.
	item.PropertyChanged += series_PropertyChanged;
	OnPropertyChanged("Add");
}

    private void series_PropertyChanged(object sender, PropertyChangedEventArgs e)
{
	OnPropertyChanged(e.PropertyName);
}

    public new bool Remove(Series item)
{
	bool result = base.Remove(item);
	// Runs even when the item was not in the collection; removing a handler that was never added
	// does nothing.
	item.PropertyChanged -= series_PropertyChanged;
	OnPropertyChanged("Remove");
    return result;

}

    public new void Clear()
{
	// Handlers are detached before base.Clear, while the items are still reachable.
	foreach (Series series in this)
	{
		series.PropertyChanged -= series_PropertyChanged;
	}

	base.Clear();
	OnPropertyChanged("Clear");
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
