/*
 * Works out the market and UI language at startup. Initialize gets navigation parameters from a
 * Gate and logs them as JSON. When parameters arrive, market and language come from them, and
 * recognised values are saved to PlayerPrefs. When the parameters are null, the last saved values
 * are read back, with US and en_US as the fallback.
 */
using System.Collections.Generic;

using Core.Localization.LinguaFranca.Runtime;

using UnityEngine;


namespace CYDAVIK.Core.V1.Utils
{
	public class MarketAndLanguage
	{
		private const string LANGUAGE_PREF_KEY = "MarketAndLanguage_Language";
		private const string MARKET_PREF_KEY = "MarketAndLanguage_Market";

		public static void Initialize(out MarketLocation market, out global::Core.Localization.LinguaFranca.Runtime.Language language)
		{
			// A new Gate is created when none is found, so the parameters below are read from one
			// either way.
			Gate.Gate i_gate = Gate.Gate.Find();

			if(i_gate == null)
			{
				i_gate = Gate.Gate.Create();
			}

			Dictionary<string, string> i_navigationParams = i_gate.ConsumeNavigationParams();
			Debug.Log("###########" + Newtonsoft.Json.JsonConvert.SerializeObject(i_navigationParams));

			Debug.Log("MarketAndLanguageInitialization : Attempting to initialize using external navigation data");

			market = InitializeMarket(i_navigationParams);
			language = InitializeLanguage(i_navigationParams);

		}

		private static MarketLocation InitializeMarket(Dictionary<string, string> navigationParams)
		{
			// init value
			MarketLocation initialMarketLocation = MarketLocation.US;

			if(navigationParams == null)
			{
				//init from pref
				if(PlayerPrefs.HasKey(MARKET_PREF_KEY))
				{
					// Enum.Parse throws on an unknown name but accepts any number, hence the
					// IsDefined check that falls back to US.
					initialMarketLocation = (MarketLocation)System.Enum.Parse(typeof(MarketLocation), PlayerPrefs.GetString(MARKET_PREF_KEY));
					if(!System.Enum.IsDefined(typeof(MarketLocation), initialMarketLocation))
					{
						initialMarketLocation = MarketLocation.US;
					}
				}
			}
			else
			{
				// init from sim
				if(navigationParams.ContainsKey("market"))
				{
					// Only "com" maps to US; any other value, including an empty one, means
					// INTERNATIONAL.
					if(navigationParams["market"] == "com")
					{
						initialMarketLocation = MarketLocation.US;

					}
					else
					{
						initialMarketLocation = MarketLocation.INTERNATIONAL;
					}
					PlayerPrefs.SetString(MARKET_PREF_KEY, initialMarketLocation.ToString());
				}
				else
				{
					// A missing key gives US without touching the saved preference.
					initialMarketLocation = MarketLocation.US;
				}

				Debug.Log("===> market: " + initialMarketLocation);
			}

			return initialMarketLocation;

		}
		private static global::Core.Localization.LinguaFranca.Runtime.Language InitializeLanguage(Dictionary<string, string> navigationParams)
		{
			// init value
			global::Core.Localization.LinguaFranca.Runtime.Language initialLanguage = global::Core.Localization.LinguaFranca.Runtime.Language.en_US;

			if(navigationParams == null)
			{
				//init from pref
				if(PlayerPrefs.HasKey(LANGUAGE_PREF_KEY))
				{
					// Same rule as the market: a numeric string outside the enum falls back to
					// en_US.
					initialLanguage = (global::Core.Localization.LinguaFranca.Runtime.Language)System.Enum.Parse(typeof(global::Core.Localization.LinguaFranca.Runtime.Language), PlayerPrefs.GetString(LANGUAGE_PREF_KEY));
					if(!System.Enum.IsDefined(typeof(global::Core.Localization.LinguaFranca.Runtime.Language), initialLanguage))
					{
						initialLanguage = global::Core.Localization.LinguaFranca.Runtime.Language.en_US;
					}
				}
			}
			else
			{
				// init from sim

				string languageString;
				if(navigationParams.TryGetValue("user_language", out languageString))
				{
					Debug.Log("===> Coming languageString: " + languageString);

					// An unmapped language keeps en_US and is not saved, so the stored preference
					// stays as it was.
					if(NativeToLanguage.mapping.ContainsKey(languageString))
					{
						initialLanguage = NativeToLanguage.mapping[languageString];
						PlayerPrefs.SetString(LANGUAGE_PREF_KEY, initialLanguage.ToString());
					}
					else
					{
						Debug.Log("===> Unsupport languageString: " + languageString);
					}

				}
				else
				{
					initialLanguage = global::Core.Localization.LinguaFranca.Runtime.Language.en_US;
				}

				// languageString is null here when the key was missing.
				Debug.Log("===> language: " + initialLanguage + " languageString: " + languageString);
			}
			return initialLanguage;

		}

	}
}
