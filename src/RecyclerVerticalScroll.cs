using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A vertical scroll of rows built on a ListUI: a view gives it its rows as the source, then has
/// the cells refilled from it. The list shows only the rows in view and reuses their renderers;
/// a row's custom event (a button on the row) reaches the owner as a click.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class RecyclerVerticalScroll : MonoBehaviour
{
	public ListUI list;

	public IRecyclerAware<ListEvent.ListCustomEventArgs> owner;

	private ArrayList _source = new ArrayList();

	/// <summary>
	/// The scrolled object, which holds the rows.
	/// </summary>
	public RectTransform content
	{
		get { return list.GetComponent<RectTransform>(); }
	}

	void Awake()
	{
		list.CustomEvent += List_CustomEventHandler;
	}

	/// <summary>
	/// The rows become the source of the next refill, in place of the earlier ones.
	/// </summary>
	public void AddDataToSource(ArrayList data)
	{
		_source = data;
	}

	public void RefillCells()
	{
		// The list gets its own copy, so a view that changes its array later does not change the
		// rows shown.
		list.data = new ArrayList(_source);
	}

	/// <summary>
	/// Empties the source and takes the rows off at once.
	/// </summary>
	public void ClearData()
	{
		_source = new ArrayList();
		list.Invalidate(true);
	}

	void List_CustomEventHandler(ListUI sender, ListEvent.ListCustomEventArgs args)
	{
		if (owner != null)
		{
			owner.OnClickEventCalled(args);
		}
	}
}
