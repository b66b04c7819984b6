/*
 * Each test writes a config with Ligado and Vagas under [Geral], loads the plugin and builds
 * smelters named by the bar they make. It then drives frames by moving Time.time forward and
 * sending Update, and checks capacity, ore room, fuel and the log.
 */
using System;
using System.IO;
using FundidorCheio;
using UnityEngine;
using Xunit;

// One class, since the stand-ins' state is static.
public class PluginTests
{
    private Plugin plugin;

    // Loads the plugin as the loader does, after writing its config file.
    private void Load(bool ligado = true, int vagas = 100)
    {
        Player.m_localPlayer = new Player();
        Directory.CreateDirectory("BepInEx/config");
        // The bool is written as True or False, which the config reads back with
        // Convert.ChangeType, and the file is rewritten before every load.
        File.WriteAllText("BepInEx/config/renrivo.FundidorCheio.cfg", "[Geral]\nLigado = " + ligado + "\nVagas = " + vagas);
        plugin = new GameObject("BepInEx").AddComponent<Plugin>();
    }

    /// <summary>
    /// The name of the first conversion's output is the bar the tests vary, such as Copper or Coal.
    /// </summary>
    private static Smelter Furnace(string barra = "Iron")
    {
        Smelter forno = new GameObject("smelter").AddComponent<Smelter>();
        forno.m_conversion.Add(new Smelter.ItemConversion { m_to = new GameObject(barra).AddComponent<ItemDrop>() });
        return forno;
    }

    private void Frame(float segundos = 1f)
    {
        // Time.time is static and never reset, so the tests rely on step sizes: a 1 s step lets a
        // pass run, and a 0.5 s step right after one does not.
        Time.time += segundos;
        plugin.SendMessage("Update");
    }

    [Theory]
    [InlineData(50, 50)]
    [InlineData(5, 10)]
    [InlineData(150, 100)]
    public void LoadBindsConfigAndLogs(int vagas, int capacidade)
    {
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Load(vagas: vagas);
        // Capacity is expected to be Vagas held within 10 to 100, so 5 gives 10 and 150 gives 100.
        Assert.Equal(capacidade, plugin.Capacidade());
        Assert.Contains("Fundidor Cheio 1.0.1", log.ToString());
    }

    [Fact]
    public void FuelUpToFortyEightAPassOnceASecond()
    {
        Load();
        Smelter forno = Furnace(), quase = Furnace("Flametal");
        quase.m_fuel = 37.5f;
        Frame();
        Frame(0.5f);
        // The first pass adds 8 to the empty furnace, and the half-second frame adds nothing.
        Assert.Equal(8f, forno.GetFuel());
        // The nearly full one gets only three units, from 37.5 to 40.5, stopping once it reaches
        // 40.
        Assert.Equal(40.5f, quase.GetFuel());
        for (int i = 0; i < 5; i++) Frame();
        // Four more passes of 8 take 8 to 40, and the fifth adds nothing at that cap.
        Assert.Equal(40f, forno.GetFuel());
    }

    [Theory]
    [InlineData(true, "Copper", 10, 100)]
    [InlineData(true, "Tin", 120, 120)]
    [InlineData(true, "Coal", 10, 10)]
    [InlineData(false, "Iron", 10, 10)]
    public void OreRoomByPrefixAndByPass(bool ligado, string barra, int antes, int depois)
    {
        Load(ligado);
        Smelter forno = Furnace(barra), outro = Furnace(barra);
        forno.m_maxOre = outro.m_maxOre = antes;
        int minerios = 0;
        while (forno.OnAddOre()) minerios++;
        Frame();
        Assert.Equal(depois, minerios);
        // The other smelter changes only through the pass: room is raised to 100 but never lowered
        // (Tin keeps 120), and Coal or a disabled plugin keeps 10.
        Assert.Equal(depois, outro.m_maxOre);
        Assert.Equal(ligado && barra != "Coal" ? 8f : 0f, outro.GetFuel());
    }

    [Fact]
    public void NoLocalPlayerNoPass()
    {
        Load();
        // Cleared after loading, so the frame finds no local player and neither fuel nor room
        // change.
        Player.m_localPlayer = null;
        Smelter forno = Furnace();
        Frame();
        Assert.Equal(0f, forno.GetFuel());
        Assert.Equal(10, forno.m_maxOre);
    }
}
