/*
 * Empty serializable record; the example fills powerDB with two null slots.
 */
using System;

[Serializable]
public class powerCollection
{
}
