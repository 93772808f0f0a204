/*
 * Asset describing one fleet: its ordered waves, the number shown in its "Wave" label, and whether
 * each wave waits for the previous one to be cleared.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Fleet")]
public class FleetConfig : ScriptableObject
{
    [SerializeField] List<WaveConfig> waves;
    [SerializeField] int number;
    [SerializeField] bool isLinear = true;

    public List<WaveConfig> GetWaves() 
    {
        return waves; 
    }

    public int GetPosition()
    {
        return number;
    }

    public bool GetIsLinear() 
    {
        return isLinear;
    }
}
