/*
 * Picks a random mesh from the vehicle or animal arrays assigned in the inspector; the int
 * overload of Random.Range excludes its upper bound, so every index can be chosen.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi;
using System;

public class CharacterManager : SSingleton<CharacterManager>
{
    [SerializeField]
    public Mesh[] vehicles;
    [SerializeField]
    public Mesh[] animals;

    public Mesh GetVehicle()
    {
        return vehicles[UnityEngine.Random.Range(0, vehicles.Length)];
    }

    public Mesh GetAnimal()
    {
        return animals[UnityEngine.Random.Range(0, animals.Length)];
    }
}
