// Does the host's part with the stand-ins: the world, the loader and the frames.
using System;
using FundidorCheio;
using UnityEngine;

// Builds one smelter per bar name given as arguments, or Copper and Coal when there are none, then
// loads the plugin. It counts the ore each smelter takes and steps Time.time by 0.1 up to 5
// seconds, sending Update each step. It prints each smelter's room, ore count and fuel.
Player.m_localPlayer = new Player();
string[] barras = args.Length > 0 ? args : new[] { "Copper", "Coal" };
Smelter[] fornos = new Smelter[barras.Length];
int[] minerios = new int[barras.Length];
for (int i = 0; i < barras.Length; i++)
{
    fornos[i] = new GameObject("smelter").AddComponent<Smelter>();
    fornos[i].m_conversion.Add(new Smelter.ItemConversion { m_to = new GameObject(barras[i]).AddComponent<ItemDrop>() });
}

Plugin plugin = new GameObject("BepInEx").AddComponent<Plugin>();
for (int i = 0; i < barras.Length; i++)
    while (fornos[i].OnAddOre()) minerios[i]++;
for (; Time.time < 5f; Time.time += 0.1f) plugin.SendMessage("Update");
for (int i = 0; i < barras.Length; i++)
    Console.WriteLine(barras[i] + ": m_maxOre " + fornos[i].m_maxOre + ", ore " + minerios[i] + ", fuel " + fornos[i].GetFuel());
