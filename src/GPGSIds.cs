/// <summary>
/// Holds achievement identifier strings as compile-time constants, one per achievement tier,
/// grouped into series with a numeric suffix for the tier. Each value is the field name uppercased
/// with ID_ inserted after ACHIEVEMENT_, so achievement_great_farmer_1 maps to
/// ACHIEVEMENT_ID_GREAT_FARMER_1. Because the fields are const, callers get the string inlined at
/// compile time, so a changed value only reaches assemblies that are rebuilt.
/// </summary>
public static class GPGSIds
{
	/// <summary>
	/// The great farmer series runs tiers 1 to 4, and the trailing number is the only part that
	/// differs between its tiers.
	/// </summary>
	public const string achievement_great_farmer_1 = "ACHIEVEMENT_ID_GREAT_FARMER_1";
	public const string achievement_great_farmer_2 = "ACHIEVEMENT_ID_GREAT_FARMER_2";
	public const string achievement_great_farmer_3 = "ACHIEVEMENT_ID_GREAT_FARMER_3";
	public const string achievement_great_farmer_4 = "ACHIEVEMENT_ID_GREAT_FARMER_4";
	/// <summary>
	/// Great gardener tiers 1 to 4 follow the same pattern as the farmer series.
	/// </summary>
	public const string achievement_great_gardener_1 = "ACHIEVEMENT_ID_GREAT_GARDENER_1";
	public const string achievement_great_gardener_2 = "ACHIEVEMENT_ID_GREAT_GARDENER_2";
	public const string achievement_great_gardener_3 = "ACHIEVEMENT_ID_GREAT_GARDENER_3";
	public const string achievement_great_gardener_4 = "ACHIEVEMENT_ID_GREAT_GARDENER_4";
	/// <summary>
	/// Animal keeper is the last four-tier series before the three-tier building series below.
	/// </summary>
	public const string achievement_great_animal_keeper_1 = "ACHIEVEMENT_ID_GREAT_ANIMAL_KEEPER_1";
	public const string achievement_great_animal_keeper_2 = "ACHIEVEMENT_ID_GREAT_ANIMAL_KEEPER_2";
	public const string achievement_great_animal_keeper_3 = "ACHIEVEMENT_ID_GREAT_ANIMAL_KEEPER_3";
	public const string achievement_great_animal_keeper_4 = "ACHIEVEMENT_ID_GREAT_ANIMAL_KEEPER_4";
	/// <summary>
	/// Hut, house and palace series each have only tiers 1 to 3, one fewer than the farmer,
	/// gardener and animal keeper series.
	/// </summary>
	public const string achievement_super_hut_1 = "ACHIEVEMENT_ID_SUPER_HUT_1";
	public const string achievement_super_hut_2 = "ACHIEVEMENT_ID_SUPER_HUT_2";
	public const string achievement_super_hut_3 = "ACHIEVEMENT_ID_SUPER_HUT_3";
	public const string achievement_super_house_1 = "ACHIEVEMENT_ID_SUPER_HOUSE_1";
	public const string achievement_super_house_2 = "ACHIEVEMENT_ID_SUPER_HOUSE_2";
	public const string achievement_super_house_3 = "ACHIEVEMENT_ID_SUPER_HOUSE_3";
	public const string achievement_super_palace_1 = "ACHIEVEMENT_ID_SUPER_PALACE_1";
	public const string achievement_super_palace_2 = "ACHIEVEMENT_ID_SUPER_PALACE_2";
	public const string achievement_super_palace_3 = "ACHIEVEMENT_ID_SUPER_PALACE_3";
	/// <summary>
	/// Animal farm and residency also stop at tier 3.
	/// </summary>
	public const string achievement_animal_farm_1 = "ACHIEVEMENT_ID_ANIMAL_FARM_1";
	public const string achievement_animal_farm_2 = "ACHIEVEMENT_ID_ANIMAL_FARM_2";
	public const string achievement_animal_farm_3 = "ACHIEVEMENT_ID_ANIMAL_FARM_3";
	public const string achievement_residency_1 = "ACHIEVEMENT_ID_RESIDENCY_1";
	public const string achievement_residency_2 = "ACHIEVEMENT_ID_RESIDENCY_2";
	public const string achievement_residency_3 = "ACHIEVEMENT_ID_RESIDENCY_3";
	/// <summary>
	/// Delivery manager, money maker, storage master and cargo delivery master each run four tiers,
	/// 1 to 4.
	/// </summary>
	public const string achievement_delivery_manager_1 = "ACHIEVEMENT_ID_DELIVERY_MANAGER_1";
	public const string achievement_delivery_manager_2 = "ACHIEVEMENT_ID_DELIVERY_MANAGER_2";
	public const string achievement_delivery_manager_3 = "ACHIEVEMENT_ID_DELIVERY_MANAGER_3";
	public const string achievement_delivery_manager_4 = "ACHIEVEMENT_ID_DELIVERY_MANAGER_4";
	public const string achievement_money_maker_1 = "ACHIEVEMENT_ID_MONEY_MAKER_1";
	public const string achievement_money_maker_2 = "ACHIEVEMENT_ID_MONEY_MAKER_2";
	public const string achievement_money_maker_3 = "ACHIEVEMENT_ID_MONEY_MAKER_3";
	public const string achievement_money_maker_4 = "ACHIEVEMENT_ID_MONEY_MAKER_4";
	public const string achievement_storage_master_1 = "ACHIEVEMENT_ID_STORAGE_MASTER_1";
	public const string achievement_storage_master_2 = "ACHIEVEMENT_ID_STORAGE_MASTER_2";
	public const string achievement_storage_master_3 = "ACHIEVEMENT_ID_STORAGE_MASTER_3";
	public const string achievement_storage_master_4 = "ACHIEVEMENT_ID_STORAGE_MASTER_4";
	public const string achievement_cargo_delivery_master_1 = "ACHIEVEMENT_ID_CARGO_DELIVERY_MASTER_1";
	public const string achievement_cargo_delivery_master_2 = "ACHIEVEMENT_ID_CARGO_DELIVERY_MASTER_2";
	public const string achievement_cargo_delivery_master_3 = "ACHIEVEMENT_ID_CARGO_DELIVERY_MASTER_3";
	public const string achievement_cargo_delivery_master_4 = "ACHIEVEMENT_ID_CARGO_DELIVERY_MASTER_4";
	/// <summary>
	/// Rate and email have a single tier each but still carry the _1 suffix.
	/// </summary>
	public const string achievement_rate_1 = "ACHIEVEMENT_ID_RATE_1";
	public const string achievement_email_1 = "ACHIEVEMENT_ID_EMAIL_1";
}
