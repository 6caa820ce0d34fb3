/*
 * Spawns walking characters and standing customers from prefabs and gives each a building rule
 * chosen from the characters list in cycle order. Characters and customers keep separate counters,
 * so each kind walks through the list independently.
 */
using System.Runtime.Serialization.Formatters;
using UnityEngine;
using Thrift;
using System;

public class CharacterBuilder
{
    private int characterindex = 0;
    private int customerIndex = 0;
    private int characterCount = 7;

    public CharacterBuilder()
    {
    }

    private CustomerCharacter InstatiateCustomer(int characterCount, Character.CharState state)
    {
        GameObject prefab = ResourceManager.InstantiatePrefab("CustomerPrefab", ResourceManager.PrefabType.buildings, false);
        CustomerCharacter customer = prefab.GetComponent<CustomerCharacter>();
        // The argument is a CustomerCharacter, so the customer overload is chosen and
        // customerIndex advances rather than characterindex.
        return Inistatiate(characterCount, state, customer);
    }

    private Character InstatiateCharacter(int characterCount, Character.CharState state)
    {
        GameObject prefab = ResourceManager.InstantiatePrefab("CharacterPrefab", ResourceManager.PrefabType.buildings, false);
        Character character = prefab.GetComponent<Character>();
        return Inistatiate(characterCount, state, character);
    }


    private Character Inistatiate(int characterCount, Character.CharState state, Character character)
    {
        BuildingData data = InitBuildingData(characterCount, characterindex);
        character.InitCharacter(data, state);
        this.characterindex++;
        return character;
    }

    private CustomerCharacter Inistatiate(int characterCount, Character.CharState state, CustomerCharacter customer)
    {
        BuildingData data = InitBuildingData(characterCount, customerIndex);
        customer.InitCharacter(data, state);
        this.customerIndex++;
        return customer;
    }

    /// <summary>
    /// The rule is picked by the index passed in, modulo characterCount: with a count of 7 and an
    /// index of 9 the rule is characters[2]. The Id, though, is read from the characterindex field,
    /// not from the parameter.
    /// </summary>
    private BuildingData InitBuildingData(int characterCount, int characterindex)
    {
        BuildingsRules rule = AppController.instance.assetsData.characters[characterindex % characterCount];
        BuildingData data = new BuildingData();
        data.Id = this.characterindex;
        data.Type = (int)rule.type;
        return data;
    }


    public Character InstatiateOldCustomer()
    {
        // Cycles over the whole characters array, whereas new customers and characters cycle over
        // the first seven entries only.
        int characterCount = AppController.instance.assetsData.characters.Length;
        return InstatiateCustomer(characterCount, Character.CharState.standing);
    }

    public Character InstatiateNewCustomer()
    {
        return InstatiateCustomer(this.characterCount, Character.CharState.standing);
    }
    public Character InstatiateNewCharacter()
    {
        return InstatiateCharacter(this.characterCount, Character.CharState.walking);
    }

    /// <summary>
    /// Number of customers this builder has created so far.
    /// </summary>
    public int GetCustomerCount ()
	{
        return this.customerIndex;
	}
}
