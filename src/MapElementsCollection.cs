/*
 * A list of map elements that tracks the selected one. Add subscribes to each element's Selected
 * event, Remove unsubscribes, and a selection is stored and passed on through OnMapElementSelect.
 * Neighbour lookups step through the list in position order, sorting it in place only after an Add
 * or Remove. These Add and Remove methods hide the List versions, so calls through a
 * List<MapElement> reference, AddRange or Insert skip both the subscription and the sort flag.
 */
using static BuildingEvent;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapElementsCollection:List<MapElement>
{
    public MapElement selectedMapElement;
    private bool sorted = false;

    private event MapElementSelectHandler onMapElementSelect;

    public event MapElementSelectHandler OnMapElementSelect
    {
        add
        {
            // A handler already in the invocation list is not added again, so subscribing twice
            // does not deliver each selection twice.
            if (onMapElementSelect == null || !new List<Delegate>(onMapElementSelect.GetInvocationList()).Contains(value))
                onMapElementSelect += value;
        }
        remove
        {
            onMapElementSelect -= value;
        }
    }

    public int GetHighestLevelByType(MapElement.Type type)
    {
        var level = 0;
        foreach (var m in this) {
            var building = m as Building;
            if (building != null && building.type == type && building.level > level)
                level = building.level;
        }
        return level;
    }

    public List<MapElement> GetAll(MapElement.Type type)
    {
        List<MapElement> list = FindAll(m =>
        {
            return m.type == type;
        });

        return list;
    }

    public T Get<T>(MapElement.Type type)
    {
        var mapElement = this.Find(b => b.type == type);
        T returnedMapElement = default(T);
        try
        {
            // Only the first element of the type is converted; if Convert.ChangeType throws, the
            // error is logged and default(T) is returned.
            returnedMapElement = (T)Convert.ChangeType(mapElement, typeof(T));
        }
        catch (System.Exception obj)
        {
            Debug.LogError(obj + "  Couldn't find map element of type: " + type.ToString());
        }
        return returnedMapElement;
    }

    public List<T> GetAll<T>(MapElement.Type type)
    {
        var targetList = GetAll(type);
        var returnedList = new List<T>();
        foreach (var mapElement in targetList)
        {
            try
            {
                // Elements that fail conversion are logged and left out, so the result can be
                // shorter than GetAll(type).
                returnedList.Add((T)Convert.ChangeType(mapElement, typeof(T)));
            }
            catch (System.Exception obj)
            {
                Debug.LogError(obj + "  Couldn't find map element of type: " + type.ToString());
            }
        }
        return returnedList;
    }

    public MapElement GetNeighbour(MapElement mapElement, bool isNext = true)
    {
        if(!sorted)
        {
            // Sorting rearranges the list itself, so indices change at the first neighbour lookup
            // after an Add or Remove.
            Sort(new PositionComparer());
            sorted = true;
        }

        var index = IndexOf(mapElement);
        return GetNeighbour(index, mapElement, isNext);
    }

    /// <summary>
    /// Wraps around both ends and skips elements that share neither type nor tab group with source.
    /// If source is not in the list the start index is -1, and if nothing else matches source
    /// itself is returned.
    /// </summary>
    private MapElement GetNeighbour(int index, MapElement source, bool isNext)
    {
        // Runs at most Count steps. With 5 elements and source at index 4 going forward, indices 0
        // to 3 are tried, then 4, which is source itself.
        for (var step = 0; step < Count; step++)
        {
            if(isNext)
            {
                index++;
                if (index == Count)
                    index = 0;
            }
            else
            {
                index--;
                if (index < 0)
                    index = Count - 1;
            }

            if (this[index].type == source.type || this[index].assetRules.tabGroup == source.assetRules.tabGroup)
                return this[index];
        }
        return source;
    }

    public new void Add(MapElement item)
	{
        sorted = false;
		base.Add(item);
		item.Selected += new SelectEvent(MapElement_SelectedHandler);
	}

	public new bool Remove(MapElement item)
	{
        sorted = false;
		item.Selected -= new SelectEvent(MapElement_SelectedHandler);
		return base.Remove(item);
	}

    private void MapElement_SelectedHandler(MapElement sender, SelectEventArgs args)
    {
        if(args.isSelected)
        {
            selectedMapElement = sender;
            onMapElementSelect?.Invoke(this, new MapElementSelectEventArgs(sender, args));
        }
        else
        {
            // Any element's deselection clears the stored selection, and no event is raised for
            // it.
            selectedMapElement = null;
        }
    }


}
