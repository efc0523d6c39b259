/*
 * Maps phrase keys to English and Czech text and returns the text for whichever language is
 * currently selected. A single shared Translator, reached through Instance, fills one dictionary
 * in its constructor. Each phrase is stored under its language code joined to the key with an
 * underscore. ChangeLang switches the language code that GetPhrase puts in front of the requested
 * key, so the same key yields different text afterwards. Every phrase must be registered for both
 * languages, because a lookup for a combination that was never added throws instead of falling
 * back.
 */
using System.Collections.Generic;

/// <summary>
/// Lookups depend on two pieces of state working together: the language field and the prefixed
/// dictionary keys built by AddPhrase.
/// </summary>
public class Translator {
	/// <summary>
	/// Shared instance, created lazily by the Instance getter on first access rather than when the
	/// class loads.
	/// </summary>
	private static Translator instance = null;
	/// <summary>
	/// Lock object for the Instance getter; being private and readonly, no other code can lock on
	/// it or replace it while a creation is in progress.
	/// </summary>
	private static readonly object padlock = new object();
	/// <summary>
	/// Starts as Czech, so GetPhrase returns Czech text until ChangeLang is called. The value
	/// belongs to each instance, not to the class.
	/// </summary>
	Lang currentLanguage = Lang.cs;

	/// <summary>
	/// The member names are part of every dictionary key, because AddPhrase and GetPhrase use
	/// lang.ToString(), which yields "en" or "cs". Renaming a member changes the keys it maps to.
	/// </summary>
	public enum Lang {
		en,
		cs
	}
	
	/// <summary>
	/// Checking and creating inside the lock means two threads arriving first at the same moment
	/// still end up with one object, and its table is filled once. Every later call also takes the
	/// lock before returning the stored reference.
	/// </summary>
	public static Translator Instance {
		get {
			lock (padlock) {
				if (instance == null) {
					instance = new Translator();
				}
				return instance;
			}
		}
	}

	/// <summary>
	/// Keys have the form language code, underscore, phrase key: "en_credits" holds "Credits" and
	/// "cs_credits" holds "Autoři". The field is public, so outside code can read or change entries
	/// without going through AddPhrase.
	/// </summary>
	public Dictionary<string, string> PhraseDict = new Dictionary<string, string>();

	/// <summary>
	/// Registers every phrase as an English and Czech pair under the same key. Adding a key for one
	/// language only would make GetPhrase throw whenever the other language is selected. Order
	/// matters only if a key repeats, in which case the later call wins.
	/// </summary>
	public Translator() {
		AddPhrase ("credits", Lang.en, "Credits");
		AddPhrase ("credits", Lang.cs, "Autoři");

		AddPhrase ("gameDirector", Lang.en, "Game director");
		AddPhrase ("gameDirector", Lang.cs, "Vedoucí vývoje");

		AddPhrase ("gameLogic", Lang.en, "Game logic");
		AddPhrase ("gameLogic", Lang.cs, "Herní logika");

		AddPhrase ("graphics", Lang.en, "Graphics");
		AddPhrase ("graphics", Lang.cs, "Grafika");

		AddPhrase ("ui", Lang.en, "UI");
		AddPhrase ("ui", Lang.cs, "UI");

		AddPhrase ("soundDesign", Lang.en, "Sound design");
		AddPhrase ("soundDesign", Lang.cs, "Zvuky");

		AddPhrase ("specialThanks", Lang.en, "Special thanks");
		AddPhrase ("specialThanks", Lang.cs, "Zvláštní poděkování");

		AddPhrase ("associated", Lang.en, "In association with");
		AddPhrase ("associated", Lang.cs, "Ve spolupráci s");

		// Tutorial instructions; the capitalised words echo button labels registered further down,
		// so changing a label means updating the matching hint text in both languages.
		AddPhrase ("pressPlaneCard", Lang.en, "Tap the card to select the plane.");
		AddPhrase ("pressPlaneCard", Lang.cs, "Zvolte letadlo stisknutím karty.");

		AddPhrase ("pressLand", Lang.en, "Tap the LAND button to land the aircraft.");
		AddPhrase ("pressLand", Lang.cs, "Stiskněte tlačitko PŘISTÁT.");

		AddPhrase ("pressChooseGate", Lang.en, "Tap the CHOOSE STAND button.");
		AddPhrase ("pressChooseGate", Lang.cs, "Stiskněte tlačítko ZVOLIT STOJÁNKU.");

		AddPhrase ("pressGate", Lang.en, "Now select the stand.");
		AddPhrase ("pressGate", Lang.cs, "Vyberte si stojánku.");

		// The embedded newline escape puts the TIP heading on its own line when the text is
		// displayed.
		AddPhrase ("terminalDistance", Lang.en, "TIP\nChoose stands closest to the terminal building. Handling the plane is then much quicker.");
		AddPhrase ("terminalDistance", Lang.cs, "TIP\nVybírejte stojánky co nejblíže k terminálu. Odbavení letadla je poté mnohem kratší.");

		AddPhrase ("pressTaxi", Lang.en, "Tap the TAXI TO RUNWAY button.");
		AddPhrase ("pressTaxi", Lang.cs, "Stiskněte POJEZD NA RUNWAY.");

		AddPhrase ("pressTakeOff", Lang.en, "Tap the TAKE OFF button to take off!");
		AddPhrase ("pressTakeOff", Lang.cs, "Stiskněte ODLET aby letadlo odletělo!");

		AddPhrase ("pressHandling", Lang.en, "Tap the HANDLING button.");
		AddPhrase ("pressHandling", Lang.cs, "Stiskněte tlačítko ODBAVENÍ.");

		AddPhrase ("pressStairs", Lang.en, "Tap the stairs button.");
		AddPhrase ("pressStairs", Lang.cs, "Stiskněte tlačítko se schůdkaři.");

		AddPhrase ("chooseStairs", Lang.en, "Choose an employee.");
		AddPhrase ("chooseStairs", Lang.cs, "Vyberte si schůdkaře.");

		AddPhrase ("pressBaggage", Lang.en, "Tap the baggage guy.");
		AddPhrase ("pressBaggage", Lang.cs, "Vyberte kufraře.");

		AddPhrase ("choosePlane", Lang.en, "Select which plane he should handle.");
		AddPhrase ("choosePlane", Lang.cs, "A vyberte letadlo, které má odbavit.");

		AddPhrase ("pressFuel", Lang.en, "Tap the tanker truck.");
		AddPhrase ("pressFuel", Lang.cs, "Vyberte cisternu.");

		AddPhrase ("refuel", Lang.en, "Send it for a refuel.");
		AddPhrase ("refuel", Lang.cs, "Pošlete ji na dotankování.");

		// The double newline leaves a blank line between the two sentences.
		AddPhrase ("busNote", Lang.en, "This icon means there isn't enough people in the terminal building.\n\nYou'll need to constantly send buses to bring in more people.");
		AddPhrase ("busNote", Lang.cs, "Tato ikona znamená, že v terminálu není dost lidí aby naplnili letadlo.\n\nPravidelně posílejte autobusy, aby přivezli nové cestující.");

		AddPhrase ("pressBus", Lang.en, "Tap the bus.");
		AddPhrase ("pressBus", Lang.cs, "Vyberte autobus.");

		AddPhrase ("sendBus", Lang.en, "Send it to bring in more people.");
		AddPhrase ("sendBus", Lang.cs, "Pošlete ho aby přivezl nové cestující.");

		AddPhrase ("money", Lang.en, "Here's your money. You can upgrade your staff and buildings or purchase additional employees and vehicles.");
		AddPhrase ("money", Lang.cs, "Zde jsou vaše peníze. Můžete vylepšovat zaměstnance a budovy a nakupovat nové zaměstnance a vozidla.");

		AddPhrase ("starRating", Lang.en, "At the end of each level, you'll be rated based on how fast you've handled individual planes.");
		AddPhrase ("starRating", Lang.cs, "Na konci každého levelu budete hodnoceni podle toho, jak rychle jste odbavovali letadla.");

		AddPhrase ("peopleInTerminal", Lang.en, "This is the number of people that are currently inside the terminal. You'll need enough people in the terminal to fill the planes' capacity.");
		AddPhrase ("peopleInTerminal", Lang.cs, "Toto číslo udává obsazenost terminálu. Budete potřebovat dostatečně plný terminál, abyste naplnili odlétající letadla.");

		AddPhrase ("welcome", Lang.en, "Welcome to the tutorial level. Here you'll learn the main mechanics of the game.");
		AddPhrase ("welcome", Lang.cs, "Vítejte v tutoriálu. Zde se naučíte základní principy hraní.");

		AddPhrase ("planes", Lang.en, "And here's how many planes there's left to handle.");
		AddPhrase ("planes", Lang.cs, "A zde vidíte, kolik letadel vám zbývá odbavit. ");

		AddPhrase ("reverseNote", Lang.en, "There's a second way to handle planes.");
		AddPhrase ("reverseNote", Lang.cs, "Je i druhý způsob jak odbavit letadla.");

		AddPhrase ("pressReverseHandling", Lang.en, "Press the handling button.");
		AddPhrase ("pressReverseHandling", Lang.cs, "Stiskněte tlačítko odbavení.");

		AddPhrase ("greatfinishyourself", Lang.en, "Great!\nTry to finish the rest of the plane handling.");
		AddPhrase ("greatfinishyourself", Lang.cs, "Výborně!\nPokuste se dokončit zbytek odbavení.");

		AddPhrase ("explainfuel", Lang.en, "Remember that tanker trucks can run out of fuel. Be sure to regularly send them for a refuel.");
		AddPhrase ("explainfuel", Lang.cs, "Pamatujte, že cisternám může dojít palivo. Pravidelně je zasílejte na dotankování.");
		
		
		// Upper-case action and progress labels such as LAND and LANDING; GetPhrase returns them
		// exactly as stored, so any change of case has to happen here.
		AddPhrase ("denied", Lang.en, "DENIED");
		AddPhrase ("denied", Lang.cs, "ZAMÍTNUTO");
		
		AddPhrase ("land", Lang.en, "LAND");
		AddPhrase ("land", Lang.cs, "PŘISTÁT");
		
		AddPhrase ("landing", Lang.en, "LANDING");
		AddPhrase ("landing", Lang.cs, "PŘISTÁVÁNÍ");
		
		AddPhrase ("taxiToApron", Lang.en, "TAXI TO APRON");
		AddPhrase ("taxiToApron", Lang.cs, "POJEZD NA APRON");
		
		AddPhrase ("chooseStand", Lang.en, "CHOOSE STAND");
		AddPhrase ("chooseStand", Lang.cs, "ZVOLIT STOJÁNKU");
		
		AddPhrase ("taxiToStand", Lang.en, "TAXI TO STAND");
		AddPhrase ("taxiToStand", Lang.cs, "POJEZD NA STOJÁNKU");
		
		AddPhrase ("taxiToHangar", Lang.en, "TAXI TO HANGAR");
		AddPhrase ("taxiToHangar", Lang.cs, "POJEZD DO HANGÁRU");
		
		AddPhrase ("inHangar", Lang.en, "IN HANGAR");
		AddPhrase ("inHangar", Lang.cs, "V HANGÁRU");
		
		AddPhrase ("taxiFromHangar", Lang.en, "TAXI FROM HANGAR");
		AddPhrase ("taxiFromHangar", Lang.cs, "POJEZD Z HANGÁRU");
		
		AddPhrase ("handling", Lang.en, "HANDLING");
		AddPhrase ("handling", Lang.cs, "ODBAVENÍ");
		
		AddPhrase ("taxiToRunway", Lang.en, "TAXI TO RUNWAY");
		AddPhrase ("taxiToRunway", Lang.cs, "POJEZD NA RUNWAY");

		AddPhrase ("takeOff", Lang.en, "TAKE OFF");
		AddPhrase ("takeOff", Lang.cs, "ODLET");

		AddPhrase ("takingOff", Lang.en, "TAKING OFF");
		AddPhrase ("takingOff", Lang.cs, "ODLÉTÁ");
		
		
		AddPhrase ("occupation", Lang.en, "OCCUPATION");
		AddPhrase ("occupation", Lang.cs, "OKUPACE");
		
		AddPhrase ("liberation", Lang.en, "LIBERATION");
		AddPhrase ("liberation", Lang.cs, "OSVOBOZENÍ");

		AddPhrase ("christmas", Lang.en, "HANDLING");
		AddPhrase ("christmas", Lang.cs, "ODBAVENÍ");
		
		
		AddPhrase ("idle", Lang.en, "Idle");
		AddPhrase ("idle", Lang.cs, "Nečinný");

		AddPhrase ("working", Lang.en, "Working");
		AddPhrase ("working", Lang.cs, "Pracující");
		
		
		// Short vehicle names; Bus is spelled the same in both languages but still needs both
		// entries for lookups to succeed.
		AddPhrase ("baggageVehicle", Lang.en, "Baggage");
		AddPhrase ("baggageVehicle", Lang.cs, "Kufrař");

		AddPhrase ("stairVehicle", Lang.en, "Stair");
		AddPhrase ("stairVehicle", Lang.cs, "Schůdkař");

		AddPhrase ("fuelVehicle", Lang.en, "Tanker");
		AddPhrase ("fuelVehicle", Lang.cs, "Cisterna");

		AddPhrase ("busVehicle", Lang.en, "Bus");
		AddPhrase ("busVehicle", Lang.cs, "Bus");


		AddPhrase ("terminal", Lang.en, "Terminal");
		AddPhrase ("terminal", Lang.cs, "Terminál");

		AddPhrase ("tower", Lang.en, "Tower");
		AddPhrase ("tower", Lang.cs, "Věž");

		AddPhrase ("hangar", Lang.en, "Hangar");
		AddPhrase ("hangar", Lang.cs, "Hangár");
		
		
		AddPhrase ("upgrade", Lang.en, "UPGRADE");
		AddPhrase ("upgrade", Lang.cs, "VYLEPŠIT");
		
		// Level texts come in pairs: "LVL" plus the level's key plus "Header" for the title, and
		// the same key without the suffix for the story, so each level needs four entries, two per
		// language.
		AddPhrase ("LVL1Header", Lang.en, "The beginning");
		AddPhrase ("LVL1Header", Lang.cs, "Počátek");
		
		AddPhrase ("LVL1", Lang.en, "5th April 1937 9:00, very first airplane has just landed at new Prague Ruzyně Airport.");
		AddPhrase ("LVL1", Lang.cs, "5. dubna 1937 9:00, první letadlo právě přistálo na novém letišti Praha Ruzyně.");
		
		AddPhrase ("LVL2Header", Lang.en, "Development");
		AddPhrase ("LVL2Header", Lang.cs, "Rozvoj");
		
		AddPhrase ("LVL2", Lang.en, "The airport has 3 unpaved grass strips. During the first year, it handled more than 13,000 passengers.");
		AddPhrase ("LVL2", Lang.cs, "Letiště má tři nezpevněné travnaté ranveje. Během prvního roku odbaví více než 13 000 cestujících.");
		
		AddPhrase ("LVL3Header", Lang.en, "The Golden Era");
		AddPhrase ("LVL3Header", Lang.cs, "Zlatá éra");
		
		AddPhrase ("LVL3", Lang.en, "Construction of paved runway system. Did you know, that runways 22 and 26 are still in service, but only as taxiways?");
		AddPhrase ("LVL3", Lang.cs, "Výstavba zpevněných ranvejí. Víte, že dráhy 22 a 26 jsou stále v provozu, ale pouze jako pojezdové dráhy?");
		
		AddPhrase ("LVL4Header", Lang.en, "The Dark Era");
		AddPhrase ("LVL4Header", Lang.cs, "Doba temna");
		
		AddPhrase ("LVL4", Lang.en, "March 15th, 1939, the German take over the airport and all air traffic was canceled. The Germans will manage our airport for next 6 years.");
		AddPhrase ("LVL4", Lang.cs, "15. března 1939 Německo převzalo letiště a veškerá letecká doprava byla zrušena. Německá armáda využívá letiště ještě dalších 6 let.");
		
		AddPhrase ("LVL5Header", Lang.en, "World War 2");
		AddPhrase ("LVL5Header", Lang.cs, "Druhá světová válka");
		
		AddPhrase ("LVL5", Lang.en, "The airport serves the Luftwaffe and also German military air schools which train new pilots here, resulting in a lot of minor accidents.");
		AddPhrase ("LVL5", Lang.cs, "Letiště slouží pro Luftwaffe, a také pro německé vojenské letecké školy, které zde cvičí své nové piloty, což má za následek spoustu drobných nehod.");
		
		AddPhrase ("LVL6Header", Lang.en, "Liberation");
		AddPhrase ("LVL6Header", Lang.cs, "Osvobození");
		
		AddPhrase ("LVL6", Lang.en, "The liberation of Czechoslovakia and return of Czech pilots who served in RAF during WW 2.");
		AddPhrase ("LVL6", Lang.cs, "Osvobození Československa a návrat českých pilotů, kteří sloužili v RAF během 2. světové války.");
		
		AddPhrase ("LVL7Header", Lang.en, "New development");
		AddPhrase ("LVL7Header", Lang.cs, "Nový rozvoj");
		
		AddPhrase ("LVL7", Lang.en, "Public transport is renewed. Airport is fully functioning again.");
		AddPhrase ("LVL7", Lang.cs, "Veřejná doprava je obnovena. Letiště je opět znovu funkční.");
		
		AddPhrase ("LVL8Header", Lang.en, "Visit from America");
		AddPhrase ("LVL8Header", Lang.cs, "Návštěva z Ameriky");
		
		AddPhrase ("LVL8", Lang.en, "April 10th, 1946, the Lockheed L-049 Constellation landed at our airport for the very first time.");
		AddPhrase ("LVL8", Lang.cs, "10.4.1946 u nás poprvé přistává čtyřmotorový Lockheed L-049 Constellation, a oficiálně začíná mezikontinentální provoz.");
		
		AddPhrase ("LVL9Header", Lang.en, "Christmas");
		AddPhrase ("LVL9Header", Lang.cs, "Vánoce");
		
		AddPhrase ("LVL9", Lang.en, "Special winter level with a surprise.");
		AddPhrase ("LVL9", Lang.cs, "Speciální zimní level s překvapením.");
		
		AddPhrase ("LVL10Header", Lang.en, "The classic");
		AddPhrase ("LVL10Header", Lang.cs, "Klasika");
		
		AddPhrase ("LVL10", Lang.en, "The DC-3 is a timeless classic. First flown in 1935, it revolutionised air transport and remains in airline service nearly 80 years later.");
		AddPhrase ("LVL10", Lang.cs, "DC-3 je naprostá klasika. Když poprvé vzlétla v roce 1935, způsobila revoluci v letecké dopravě a po více než 80 letech je stále využívána leteckými společnostmi.");
		
		// The LVL-1 and LVL-2 keys follow the same pair pattern for the survival and free-play
		// modes; the hyphen is simply part of the key string, giving dictionary keys such as
		// "en_LVL-1Header".
		AddPhrase ("LVL-1Header", Lang.en, "SURVIVAL");
		AddPhrase ("LVL-1Header", Lang.cs, "SURVIVAL");
		
		AddPhrase ("LVL-1", Lang.en, "How many planes can you handle? Having three planes with no reward ends the game.");
		AddPhrase ("LVL-1", Lang.cs, "Kolik stihnete odbavit letadel? Třetí letadlo bez odměny znamená konec hry.");
		
		AddPhrase ("LVL-2Header", Lang.en, "FREE PLAY");
		AddPhrase ("LVL-2Header", Lang.cs, "FREE PLAY");
		
		AddPhrase ("LVL-2", Lang.en, "Enjoy playing at your own pace without any time limit.");
		AddPhrase ("LVL-2", Lang.cs, "Vychutnejte si nekonečné hraní bez časového limitu.");
		

		AddPhrase ("paused", Lang.en, "Paused");
		AddPhrase ("paused", Lang.cs, "Pauza");

		AddPhrase ("gameOver", Lang.en, "Game over");
		AddPhrase ("gameOver", Lang.cs, "Konec hry");

		AddPhrase ("levelComplete", Lang.en, "Level completed!");
		AddPhrase ("levelComplete", Lang.cs, "Úroveň dokončena!");

		AddPhrase ("loading", Lang.en, "LOADING...");
		AddPhrase ("loading", Lang.cs, "NAČÍTÁNÍ");
		
		AddPhrase ("yolanda", Lang.en, "New project");
		AddPhrase ("yolanda", Lang.cs, "Nový projekt");

	}

	/// <summary>
	/// Reports the language that GetPhrase currently prefixes onto keys.
	/// </summary>
	public Lang GetCurrentLanguage() {
		return currentLanguage;
	}

	/// <summary>
	/// Only changes which prefix later GetPhrase calls use; strings returned earlier keep their
	/// previous language, so visible text must be fetched again to switch.
	/// </summary>
	public void ChangeLang(Lang lang){
		currentLanguage = lang;
	}

	/// <summary>
	/// Builds the composite key from language code and phrase key, so registering ("land", Lang.cs,
	/// ...) stores under "cs_land".
	/// </summary>
	void AddPhrase(string key, Lang lang, string val) {
		// Checking first turns a repeated key into an overwrite; Dictionary.Add on an existing key
		// would throw ArgumentException and abort the constructor.
		if (PhraseDict.ContainsKey(lang.ToString()+"_"+key)) {
			PhraseDict[lang.ToString()+"_"+key] = val;
		} else {
			PhraseDict.Add(lang.ToString()+"_"+key, val);
		}
	}

	/// <summary>
	/// Prefixes the key with the current language code and indexes the dictionary directly: with
	/// Czech selected, GetPhrase("land") reads "cs_land" and returns PŘISTÁT. An unregistered key,
	/// or one registered only for the other language, throws KeyNotFoundException; a null key
	/// becomes empty in the concatenation and fails the same way.
	/// </summary>
	public string GetPhrase(string key) {
		return PhraseDict[currentLanguage.ToString()+"_"+key];
	}
}
