/*
 * An empty serializable class that declares no fields and carries no data.
 */
using System;

[Serializable]
public class AgitWaveInfo
{
}
