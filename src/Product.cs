/*
 * Describes one resource type for the economy. Its unlock level, cost, price, production time and
 * requirements come from the script engine, keyed by its name, and the amount the player holds is
 * read from Player. Unlock level, production level, cost and the requirement list are fetched once
 * and cached, while price and order xp are evaluated on every read. The type-set properties sort a
 * type into tool, requirement token, random item or GUI value, and isProduct is true for any type
 * outside those sets.
 */
#pragma warning disable 0162
using System;
using System.Collections.Generic;
using System.Linq;

public class Product : Resource
{
	private Requirements _requirements;
	/// <summary>
	/// -1 marks each of these as not yet fetched; if the script itself yields -1, the value is
	/// fetched again on every read.
	/// </summary>
	private float _productionLevel = -1;
	private int _unlockLevel = -1;
	private int _cost = -1;

	public Product(string name) : base(name)
	{
	}

	public Product(int type) : base(type)
	{
	}

	public Product(Type type) : base(type)
	{
	}

	public float productionLevel
	{
		get
		{
			if (_productionLevel == -1.0)
			{
				_productionLevel = ScriptEngine.instance.GetVariable("@productionLevel", new ExecutionContext(name)).AsFloat;
			}
			return _productionLevel;
		}
	}

	public int unlockLevel
	{
		get
		{
			if (_unlockLevel == -1)
			{
				_unlockLevel = ScriptEngine.instance.GetVariable("@unlockLevel", new ExecutionContext(name)).AsInt;
			}
			return _unlockLevel;
		}
	}

	public bool locked
	{
		get
		{
			// Locked while the scripted unlock level is above the player's current level; equal
			// levels unlock.
			return unlockLevel > Player.instance.level;
		}
	}

	public int cost
	{
		get
		{
			if (_cost == -1)
			{
				_cost = ScriptEngine.instance.GetVariable("@cost", new ExecutionContext(name)).AsInt;
			}
			return _cost;
		}
	}

	public int orderXp
	{
		get
		{
			return ScriptEngine.instance.GetVariable("@orderXp", new ExecutionContext(name)).AsInt;
		}
	}

	public int numAvailables
	{
		get
		{
			switch (type)
			{
				case Type.population:
					return Player.instance.population;
				case Type.gem:
					return Player.instance.pearl;
				case Type.money:
					return Player.instance.money;
				case Type.xp:
					return Player.instance.xp;
				case Type.leaguePoint:
					return Player.instance.leaguePoints;
				case Type.currency:
					// Currency reports int.MaxValue, so any currency requirement counts as enough.
					return int.MaxValue;
				default:
					return Player.instance.GetResourceCount(type);
			}
		}
	}

	public override int price
	{
		get
		{
			if (isProduct || isRandomItem)
			{
				// Products and random items are priced by script, and the context also receives
				// this product.
				return ScriptEngine.instance.GetVariable("@price", new ExecutionContext(name, this)).AsInt;
			}

			// Outside products and random items, money is priced 1 per unit, gems int.MaxValue and
			// anything else 0.
			if (type == Type.money)
			{
				return 1;
			}
			if (type == Type.gem)
			{
				return int.MaxValue;
			}
			return 0;
		}
	}

	public Requirements requirements
	{
		get
		{
			if (_requirements == null)
			{
				_requirements = new Requirements();

				// A positive cost becomes a money requirement listed ahead of the scripted ones.
				if (cost > 0)
				{
					_requirements.Add(new Requirement("money", cost));
				}

				var reqs = ScriptEngine.instance.GetVariable("@requirements", new ExecutionContext(name)).AsMap;
				foreach (var req in reqs)
				{
					// Each scripted entry is a map with name and value keys.
					var resPair = req.Value.AsMap;
					_requirements.Add(new Requirement(resPair["name"].AsString, resPair["value"].AsInt));
				}
			}

			return _requirements;
		}
	}


	public int totalProductionTime
	{
		get
		{
			if (isRandomItem)
			{
				return 0;
			}
			var result = productionTime;

			// Adds the full chain of each non-money input recursively, without multiplying by the
			// required count. Example: an own time of 60 plus one input taking 30, with no further
			// inputs, gives 90.
			foreach (var req in requirements)
			{
				if (req.product.name != "money")
				{
					result += req.product.totalProductionTime;
				}
			}

			return result;
		}
	}

    internal	static	Product	GetTool(	Factory2	factory				){
		// Garden and hen share basketry, and any factory type not listed gets a sickle.
		switch			(	factory.type								){
			case	MapElement.Type.cow		:	return	new	Product(	"milkJug"			);
			case	MapElement.Type.goat	:	return	new Product(	"scissor"			);
			case	MapElement.Type.mine	:	return	new Product(	"wagon"				);
			case	MapElement.Type.mill	:	return	new Product(	"sack"				);
			case	MapElement.Type.garden	:
			case	MapElement.Type.hen		:	return	new Product(	"basketry"			);
		}
		return			new	Product(	"sickle"							);
	}
	
	public	bool	isTool		{	get	{	switch	(	type	){
		case	Type.basketry	:
		case	Type.milkJug	:
		case	Type.sack		:
		case	Type.scissor	:
		case	Type.sickle		:
		case	Type.wagon		:	return	true;
	}	return								false;	}	}
	
	public	bool	isReq		{	get	{	switch	(	type	){
		case	Type.wheatReq	:
		case	Type.soyReq		:
		case	Type.milkReq	:
		case	Type.sesameReq	:
		case	Type.grapesReq	:
		case	Type.eggReq	:
		case	Type.plumReq	:
		case	Type.potatoReq	:
		case	Type.woolReq	:
		case	Type.elmReq	:
		case	Type.appleReq	:
		case	Type.sugarBeetReq	:
		case	Type.saffronReq	:
		case	Type.pistachiosReq	:
		case	Type.clayReq	:
		case	Type.copperReq	:
		case	Type.ironReq		:	
		return	true;
	}		return	false;}}

		public	bool	isRandomItem	{	get	{	switch	(	type	){
		case	Type.axe	:	
		case	Type.box		:	
		case	Type.brick		:	
		case	Type.pin		:	
		case	Type.rope		:	
		case	Type.trowel	:	
		case	Type.hammer		:	return	true;
	}	return								false;	}	}

	public	bool	isGUI		{	get	{	switch	(	type	){
		case	Type.population	:
		case	Type.storage		:
		case	Type.waiting		:
		case	Type.currency	:
		case	Type.achievement	:
		case	Type.gem		:
		case	Type.money	:
		case	Type.xp	:
		case	Type.leaguePoint	:	return			true;
	}	return								false;	}	}
	
	public	bool	isProduct	{	get	{	if(	type		==	Type.none		||	
		isTool		||	
		isReq		||	
		isRandomItem||	
		isGUI			)	return	false;
		return				true;	}	}


	public	static	List< Product>	RemoveRepetitive(	List< Product>	products	){
		Dictionary< string,	Product>	noRepeatedP	=	new Dictionary<string, Product>(	);
		foreach	(Product	product	in	products	)
		{
			// The first product seen under a name is kept and later ones with that name are
			// dropped. The result order follows the dictionary's enumeration, which Dictionary
			// does not specify.
			if(	!noRepeatedP.ContainsKey(	product.name	)	)
				noRepeatedP[product.name]	=	product;
		}

		return				noRepeatedP.Values.ToList(	);
	}

	public	static	List< Product>	GetAll	(	){
		// One Product per type from GetTypes, with no filtering by isProduct.
		Type[]		types	=	GetTypes	(	);
		List< Product>	all		=	new List< Product>( 	);
		
		foreach	(	Type	type	in	types	)
			all.Add(		new Product( type ) 	);
		
		return				all;
	}
	
	public	int 	packetSize 		{ get;	set; }	=	0;
	public	int 	neededWorkers 	{ get;	set; }	=	0;
}
