/*
 * Keeps a standing customer with an order balloon for each of the player's current orders. After
 * loading, it creates one customer per existing order. It then merges order lists from network
 * events into the player's orders by slot index, creating customers for new or replaced orders.
 */
using Thrift;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Threading.Tasks;

public class OrderProvider : LoadingStateHandler
{
    public delegate void OrderEvent();
    public static event OrderEvent OnCustomerOrderInit;

    private CharacterBuilder characterBuilder;
    private Dictionary<int, CustomerCharacter> customersDictionary;
    /// <summary>
    /// Twelve slots, three on each side of a square at ±2.8 on x or z.
    /// </summary>
    private Vector3[] orderPositions = new Vector3[]
    {
        new Vector3(-1f,0f,-2.8f),
        new Vector3(0f,0f,-2.8f),
        new Vector3(1f,0f,-2.8f),
        new Vector3(2.8f,0f,-1f),
        new Vector3(2.8f,0f,0f),
        new Vector3(2.8f,0f,1f),
        new Vector3(1f,0f,2.8f),
        new Vector3(0f,0f,2.8f),
        new Vector3(-1f,0f,2.8f),
        new Vector3(-2.8f,0f,1f),
        new Vector3(-2.8f,0f,0f),
        new Vector3(-2.8f,0f,-1f)
    };

    protected override Task OnLoaderKilled()
    {
        characterBuilder = new CharacterBuilder();
        customersDictionary = new Dictionary<int, CustomerCharacter>();
        foreach (Order order in _player.currentOrders)
        {
            InstatiateCustomer(order);
        }
        _networkManager.EventsReceived += NetworkManager_EventsReceivedHandler;
        return Task.CompletedTask;
    }    

    private void NetworkManager_EventsReceivedHandler(NetworkManager sender, NetEvent.NetworkReceivedEventArgs args)
    {
        if (args.data.Orders == null)
        {
            return;
        }
        UpdateOrders(args.data.Orders);
    }

    private void UpdateOrders(List<OrderData> newOrders)
    {
        foreach (OrderData newOrder in newOrders)
        {
            // Orders whose id is already present with equal contents are skipped; everything else
            // goes through AddNewOrder.
            Order currentOrder = this._player.currentOrders.Find((Order x) => { return x.id == newOrder.Id; });
            if (currentOrder != null && currentOrder.Equals(newOrder))
            {
                continue;
            }
            AddNewOrder(newOrder);
        }
    }

    private void AddNewOrder(OrderData o)
    {
        // The incoming Index selects the slot. A filled order in that slot is destroyed and
        // replaced with a new order and customer, while an unfilled one is updated in place.
        if (o.Index < this._player.currentOrders.Count)
        {
            if (this._player.currentOrders[o.Index].orderDeliveryState == Order.OrderDeliveryState.filled)
            {
                this._player.currentOrders[o.Index].Destroy();

                this._player.currentOrders[o.Index] = new Order(o);
                this.InstatiateCustomer(this._player.currentOrders[o.Index]);
            }
            else
            {
                this._player.currentOrders[o.Index].Update(o);
            }
        }
        else
        {
            this._player.currentOrders.Add(new Order(o));
            // The appended order is read back at o.Index, which is the new slot only when Index
            // equals the list's previous count.
            this.InstatiateCustomer(this._player.currentOrders[o.Index]);
        }
    }

    private void InstatiateCustomer(Order order)
    {
        CustomerCharacter customer = characterBuilder.InstatiateNewCustomer() as CustomerCharacter;
        customer.order = order;
        customer._transform.SetParent(_transform, false);
        // Keeps x and z but places the customer at y = -100.
        customer._transform.position = new Vector3(customer._transform.position.x, -100f, customer._transform.position.z);
        
        GameObject go = ResourceManager.InstantiatePrefab("OrderBalloon", ResourceManager.PrefabType.others, false);
        OrderBalloon balloon = go.GetComponent<OrderBalloon>();
        balloon._transform.SetParent(customer._transform, false);
        balloon.Init(customer);
        

        // Raised once for each customer created.
        if (OnCustomerOrderInit != null)
        {
            OnCustomerOrderInit();
        }
    }

    private int GetCustomerAvailableIndex()
    {
        // Returns the lowest index that has no entry, or a null entry, in customersDictionary.
        int customerIndex = 0;
        while (
            customersDictionary.ContainsKey(customerIndex)
            && customersDictionary[customerIndex] != null)
        {
            customerIndex++;
        }
        return customerIndex;
    }

    private Vector3 GetCustomerPositionByIndex(int index)
    {
        // Out-of-range indices log an error and give Vector3.zero; with twelve positions, index 12
        // falls back this way.
        if (orderPositions.Length < index + 1)
        {
            Debug.LogError("Customer postions array length exceeded");
            return Vector3.zero;
        }
        return orderPositions[index];
    }
}
