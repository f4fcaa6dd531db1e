/*
 * Empty message type; publishing it through MessageBroker tells the shop panel to open.
 */
using UnityEngine;

public class ShowShopPanel
{
    
}
