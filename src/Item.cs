/*
 * Empty serializable record; the example fills itemDB with three null slots.
 */
using System;

[Serializable]
public class Item
{
}
