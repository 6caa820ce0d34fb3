/*
 * A list of requirements with totals over it: sum adds the counts, price adds each entry's price,
 * enough needs every entry to be met, and ToGems converts the list to gems unless it is free.
 */
using System.Collections.Generic;

/// <summary>
/// Represents a collection of requirements.
/// </summary>
public class Requirements : List< Requirement>
{
	public Requirements(	)	{		}
	public Requirements(	Dictionary< string,	Variant>	reqsMap	)	{
		
		// Each value is itself a map holding name and value keys.
		foreach	(	KeyValuePair< string,	Variant>	namedReq	in	reqsMap	)
			Add	(	new Requirement(	namedReq.Value.AsMap	)	);
	}

	public Requirements(	Dictionary< int,	int>			reward	)	{
		
		// Each key is a resource type number and each value its count.
		foreach	(	KeyValuePair< int,	int>	namedReq	in	reward	)
			Add	(	new Requirement(	namedReq		)	);
	}
	
	public int					sum					{	get
	{
		if	(	Count			==	0	)	
			return								0;
		
		int				sum				=	0;
		
		foreach		(	Requirement		req		in	this	)
			sum								+=	req.count;
		return				sum;
	}}
	public bool					free				{	get	{	
		
		// Empty lists and lists whose counts total zero are free before price is computed;
		// otherwise free means the total price is zero. Example: 3 units of a type priced 0 are
		// free.
		if	(	Count			==	0	)	return	true;
		if	(	sum				==	0	)	return	true;
		
		return ( 	price		== 	0	);}	}
	public bool					enough				{	get	{	
		
		if	(	Count			==	0	)	return	true;
		
		// Stops at the first unmet entry; an empty list counts as met.
		foreach	(	Requirement	req	in	this	)			if	(	!req	.	enough	)		return	false;
		
		return				true;
	}}

	public int					price				{	get {
		
		int			p					=	0;

		foreach ( Requirement	req	in	this	)
			p							+=	req	.	price;
		
		return			p;
	}}
	
	public int ToGems()
	{
		if (free)
			return 0;

		int					p			=	0;

		// Every entry is converted, whether or not the player already holds enough of it.
		foreach (Requirement req in this)
			p += req.ToGems();

		return p;
	}
}
