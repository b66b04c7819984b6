/*
 * Every second, while the Ligado setting is on and a local player exists, the plugin finds every
 * Smelter in the scene. For each one whose conversions yield one of the listed bar names, it
 * raises m_maxOre to the configured capacity and tops up fuel through RPC_AddFuel. Awake must run
 * first: it fetches the non-public m_nview field and GetFuel method once, sets Inst, and installs
 * a Harmony prefix. That prefix also raises capacity just before ore is added.
 */
using System.Reflection;
using HarmonyLib;
using BepInEx;
using BepInEx.Configuration;
using UnityEngine;

namespace FundidorCheio
{
    // Fundidor e alto-forno sem precisar de carvao (as pedras no fundo),
    // e aceitando ate 100 minerios. So no seu jogo, so para quem instalar.
    [BepInPlugin("renrivo.FundidorCheio", "Fundidor Cheio", "1.0.1")]
    public class Plugin : BaseUnityPlugin
    {
        /// <summary>
        /// Set in Awake. The patch checks it for null before reading the config.
        /// </summary>
        public static Plugin Inst;

        private ConfigEntry<bool> Ligado;
        private ConfigEntry<int> Vagas;
        /// <summary>
        /// Time.time at which the next pass may run.
        /// </summary>
        private float proximo;

        /// <summary>
        /// If this lookup or the next one finds nothing, Manter skips fuel but still raises
        /// capacity.
        /// </summary>
        private FieldInfo campoVisao;
        private MethodInfo metodoCombustivel;

        private void Awake()
        {
            Inst = this; // guarda para o patch achar a config sem erro de tipo
            Ligado = Config.Bind("Geral", "Ligado", true,
                "O fundidor e o alto-forno nao gastam carvao e aceitam ate 100 minerios. So no seu jogo.");
            Vagas = Config.Bind("Geral", "Vagas", 100, "Quantos minerios cabem. De 10 a 100.");

            campoVisao = typeof(Smelter).GetField("m_nview",
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            metodoCombustivel = typeof(Smelter).GetMethod("GetFuel",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            // Runs after Inst and the config entries are set, because the prefix reads them.
            new Harmony("renrivo.FundidorCheio").PatchAll(typeof(Plugin).Assembly);
            Logger.LogInfo("Fundidor Cheio 1.0.1");
        }

        /// <summary>
        /// Clamps the setting to 10..100: 150 gives 100, 3 gives 10.
        /// </summary>
        public int Capacidade()
        {
            int n = Vagas.Value;
            if (n < 10) n = 10;
            if (n > 100) n = 100;
            return n;
        }

        // Mantem os fornos cheios de combustivel e com espaco para os minerios.
        private void Update()
        {
            if (!Ligado.Value || Player.m_localPlayer == null) return;
            if (Time.time < proximo) return;
            // Throttles the scene-wide FindObjectsOfType scan to once per second.
            proximo = Time.time + 1f;

            Smelter[] fornos = Object.FindObjectsOfType<Smelter>();
            if (fornos == null) return;
            for (int i = 0; i < fornos.Length; i++) Manter(fornos[i]);
        }

        public void AbrirVaga(Smelter forno)
        {
            if (forno == null || !EhMetal(forno)) return;
            int lugares = Capacidade();
            // Only ever raises the limit. A furnace whose limit is already higher keeps its value.
            if (forno.m_maxOre < lugares) forno.m_maxOre = lugares;
        }

        private void Manter(Smelter forno)
        {
            // AbrirVaga repeats the null and metal checks, so calling it first is harmless.
            AbrirVaga(forno);
            if (forno == null || !EhMetal(forno)) return;
            if (campoVisao == null || metodoCombustivel == null) return;

            ZNetView view = campoVisao.GetValue(forno) as ZNetView;
            if (view == null || !view.IsValid()) return;

            // Invoke returns a boxed value. Anything other than a float leaves comb at 0, so the
            // full cap of 8 is sent.
            object atual = metodoCombustivel.Invoke(forno, null);
            float comb = 0f;
            if (atual is float) comb = (float)atual;

            // combustivel cheio num alto-forno e 40. O que falta e o que bota
            int falta = 40 - (int)comb;
            // Fuel 35.7 truncates to 35, so 5 units are sent. Fuel 10 gives 30, capped to 8, so
            // filling takes four passes.
            if (falta < 1) return;
            if (falta > 8) falta = 8; // nao derruba nada de uma vez
            for (int i = 0; i < falta; i++) view.InvokeRPC("RPC_AddFuel");
        }

        // um forno de metal
        private static bool EhMetal(Smelter forno)
        {
            // A furnace with no conversion list is never treated as a metal furnace.
            if (forno == null || forno.m_conversion == null) return false;
            for (int i = 0; i < forno.m_conversion.Count; i++)
            {
                Smelter.ItemConversion c = forno.m_conversion[i];
                if (c == null || c.m_to == null || c.m_to.gameObject == null) continue;
                if (EhBarra(c.m_to.gameObject.name)) return true;
            }
            return false;
        }

        private static bool EhBarra(string nome)
        {
            // Exact, case-sensitive match on the output object's name.
            return nome == "Copper" || nome == "Tin" || nome == "Bronze" || nome == "Iron"
                || nome == "Silver" || nome == "BlackMetal" || nome == "Flametal";
        }

        [HarmonyPatch(typeof(Smelter), "OnAddOre")] // antes de por o minerio
        private static class AoPorMinerio
        {
            private static void Prefix(Smelter __instance)
            {
                // Checks Ligado again, because ore can be added between Update passes.
                if (Plugin.Inst == null || !Plugin.Inst.Ligado.Value) return;
                Plugin.Inst.AbrirVaga(__instance);
            }
        }
    }
}
