/*
 * Pairs a product with a needed count, checks it against what the player holds, and prices it in
 * money or in gems.
 */
#pragma warning disable 0162
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// This class represents a single requirement/resource pair.
/// It keeps the resource and the count needed from the resource.
/// </summary>
public class Requirement
{
	public Product product;
	public int count;

	public Requirement(Product product, int count)
	{
		this.product = product;
		this.count = count;
	}

	public Requirement(string productName, int count)
	{
		this.product = new Product(productName);
		this.count = count;
	}

	public Requirement(int productType, int count)
	{
		this.product = new Product(productType);
		this.count = count;
	}

	public Requirement(KeyValuePair<int, int> keyValuePair)
	{
		this.product = new Product(keyValuePair.Key);
		this.count = keyValuePair.Value;
	}

	public Requirement(Dictionary<string, Variant> map)
	{
		// The map must hold name and value keys; a missing key makes the Dictionary indexer throw.
		product = new Product(map["name"].AsString);
		count = map["value"].AsInt;
	}

	public bool enough
	{
		get
		{
			// Reads Product.numAvailables, so player-level types come from Player and the rest
			// from storage. A count of zero is enough whenever the holding is not negative.
			return count <= product.numAvailables;
		}
	}

	public int price
	{
		// Example: money priced 1 with a count of 250 gives 250.
		get { return product.price*count; }
	}

	public int ToGems()
	{
		// The gem cost comes from the scripted formula pearl_missing_resource, given the product
		// name as n, the count as c and the unit price as p.
		return ScriptEngine.instance.EvaluateFormula(
			"pearl_missing_resource",
			new KeyValuePair<string, Variant>("n", new Variant(product.name)),
			new KeyValuePair<string, Variant>("c", new Variant(count)),
			new KeyValuePair<string, Variant>("p", new Variant(product.price))
			).AsInt;
	}
}
