/*
 * Holds the static word pools and per-destination cause lists that flavour text is drawn from, and
 * hands out random picks from them. Init fills four string lists, then builds one
 * ExplorationStructure per destination from a name and an array of cause fragments, and marks the
 * class initialized. Only the exploration list is filled on demand: the first read of
 * GetPossibleExplorations runs Init, while the four string pickers read their lists directly and
 * rely on Init having run already. All state is static, so every caller shares the same lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExplorationDictionary
{
		/// <summary>
		/// Filled by Init and null before it runs. Being private, it is reached from outside only
		/// through GetPossibleExplorations, whose getter triggers Init on first use.
		/// </summary>
		static List<ExplorationStructure> PossibleExplorations;
	/// <summary>
	/// Set only at the very end of Init, after every list is filled. It is public, so setting it
	/// back to false makes the next GetPossibleExplorations read rebuild all five lists from
	/// scratch.
	/// </summary>
	public static bool initialized = false;
		
		/// <summary>
		/// Lazy accessor: the first read runs Init, and later reads return the same list instance.
		/// The list itself is returned rather than a copy, so a caller that adds or removes entries
		/// changes what GetRandomExploration can pick afterwards.
		/// </summary>
		public static List<ExplorationStructure> GetPossibleExplorations{
				get{
						if(!initialized)
								Init();
						return PossibleExplorations;
				}
		}
		
    /// <summary>
    /// These four pools have no lazy guard. Each stays null until Init runs, so GetRandomPopulation
    /// and the other string pickers need Init to have happened first, either called directly or
    /// through a read of GetPossibleExplorations.
    /// </summary>
    public static List<string> PossiblePopulations;
    public static List<string> PossibleKnowledges;
    public static List<string> PossibleTreasures;
    public static List<string> PossiblePrecious;

    /// <summary>
    /// Assigns a new instance to each list on every call instead of appending to it, so calling
    /// Init again replaces the earlier contents rather than duplicating them. It never checks
    /// initialized itself; that check lives only in the GetPossibleExplorations getter.
    /// </summary>
    public static void Init()
    {
				// POPULATION FLUFF
				PossiblePopulations = new List<string>();
				// Every entry here and in the three pools below ends in one trailing space. New
				// entries should keep that space so that every pick joins onto following text in
				// the same way.
				PossiblePopulations.Add("fame ");
				PossiblePopulations.Add("friends ");
				PossiblePopulations.Add("comrades ");
				PossiblePopulations.Add("citizens ");
				PossiblePopulations.Add("defectors ");
				PossiblePopulations.Add("allies ");
				PossiblePopulations.Add("associates ");
				PossiblePopulations.Add("buddies ");
				PossiblePopulations.Add("cohorts ");
				PossiblePopulations.Add("mates ");
				PossiblePopulations.Add("pals ");
				PossiblePopulations.Add("benefactors ");
				PossiblePopulations.Add("patrons ");
				PossiblePopulations.Add("denizens ");
				PossiblePopulations.Add("inhabitants ");
				PossiblePopulations.Add("residents ");
				PossiblePopulations.Add("subjects ");
				PossiblePopulations.Add("townspeople ");
				PossiblePopulations.Add("villagers ");
				PossiblePopulations.Add("urbanites ");
			
				// Twenty entries, so GetRandomKnowledge picks index 0 to 19. Multi-word phrases
				// are stored and returned whole as a single pick.
				PossibleKnowledges = new List<string>();
				PossibleKnowledges.Add("learning ");
				PossibleKnowledges.Add("ancient relics ");
				PossibleKnowledges.Add("evidence ");
				PossibleKnowledges.Add("arcane tomes ");
				PossibleKnowledges.Add("occult tomes ");
				PossibleKnowledges.Add("understanding ");
				PossibleKnowledges.Add("wisdom ");
				PossibleKnowledges.Add("books ");
				PossibleKnowledges.Add("scrolls ");
				PossibleKnowledges.Add("forbidden knowledge ");
				PossibleKnowledges.Add("pagan truths ");
				PossibleKnowledges.Add("the ways of the world ");
				PossibleKnowledges.Add("new experiences ");
				PossibleKnowledges.Add("worldliness ");
				PossibleKnowledges.Add("exploration ");
				PossibleKnowledges.Add("new frontiers ");
				PossibleKnowledges.Add("sagacity ");
				PossibleKnowledges.Add("enlightenment ");
				PossibleKnowledges.Add("comprehension ");
				PossibleKnowledges.Add("insight ");

				// Also twenty entries. Some are possessive phrases that are picked as one unit,
				// exactly like the single words.
				PossibleTreasures = new List<string>();
				PossibleTreasures.Add("prizes ");
				PossibleTreasures.Add("abundance ");
				PossibleTreasures.Add("cache ");
				PossibleTreasures.Add("capital ");
				PossibleTreasures.Add("cash ");
				PossibleTreasures.Add("fortune ");
				PossibleTreasures.Add("funds ");
				PossibleTreasures.Add("jewels ");
				PossibleTreasures.Add("gems ");
				PossibleTreasures.Add("pearls ");
				PossibleTreasures.Add("reserves ");
				PossibleTreasures.Add("ancient treasures ");
				PossibleTreasures.Add("Harrison's hoard ");
				PossibleTreasures.Add("loot ");
				PossibleTreasures.Add("bandit hoards ");
				PossibleTreasures.Add("riches ");
				PossibleTreasures.Add("treasure troves ");
				PossibleTreasures.Add("wealth ");
				PossibleTreasures.Add("buried treasure ");
				PossibleTreasures.Add("Captain Sophie's treasure ");

				// Sixteen entries, fewer than the other three pools, so each one is picked with
				// chance 1/16 instead of 1/20.
				PossiblePrecious = new List<string>();
				PossiblePrecious.Add("Aether ");
				PossiblePrecious.Add("energy ");
				PossiblePrecious.Add("crystals ");
				PossiblePrecious.Add("Aether crystals ");
				PossiblePrecious.Add("the motherlode ");
				PossiblePrecious.Add("rich ore ");
				PossiblePrecious.Add("Aether veins ");
				PossiblePrecious.Add("a bonanza ");
				PossiblePrecious.Add("Aether pits ");
				PossiblePrecious.Add("Aether mines ");
				PossiblePrecious.Add("quarries ");
				PossiblePrecious.Add("Aether sources ");
				PossiblePrecious.Add("Aether wells ");
				PossiblePrecious.Add("collieries ");
				PossiblePrecious.Add("Aether lines ");
				PossiblePrecious.Add("Aether shafts ");


				// Created before the first Add so that the twenty destinations take indexes 0 to
				// 19 in the order they are written. That is the range GetRandomExploration draws
				// from.
				PossibleExplorations = new List<ExplorationStructure>();

				//ASHBY FOREST
				string destination = "Ashby Forest";
				// Each cause is a sentence-ending fragment with its own full stop and two trailing
				// spaces. The array is passed straight to the ExplorationStructure constructor.
				// This list has 35 entries, and so does every other destination's list in Init.
				string[] possibleCauses = new string[]{
						"in a fight with a bear.  ",
						"in a fight with a wolf.  ",
						"in an unfortunate incident involving bees.  ",
						"in an ambush by bandits.  ",
						"in a robbery.  ",
						"in an ambush by enemy marauders.  ",
						"by performing daring heroics.  ",
						"in an encounter with a 'Giant Spider'...  ",
						"trying to impress the locals.  ",
						"trying to feed the animals.  ",
						"trying to touch the shiny orb.  ",
						"in a landslide.  ",
						"when their raft went over a waterfall.  ",
						"eating suspicious fruit.  ",
						"falling from a tree.  ",
						"trying to catch a butterfly.  ",
						"in a bar brawl.  ",
						"in a daring heist.  ",
						"in the crossfire of a high-octane gunfight.  ",
						"in a forest fire.  ",
						"from hypothermia.  ",
						"from a spy in the ranks.  ",
						"from starvation.  ",
						"from thirst.  ",
						"from a dark shadowy figure.  ",
						"in a fight with the natives.  ",
						"trying to find their way home.  ",
						"after six days of being lost.  ",
						"from a malfunctioning dynamo.  ",
						"from drinking the water.  ",
						"from swimming after eating.  ",
						"in an airship accident.  ",
						"and the cause is uncertain.  ",
						"from natural causes.  ",
						"from the pox.  "};

				// Index 0. Later blocks point the local variables at a new string and a new array
				// instead of refilling these ones, so the structure built here keeps the name and
				// causes it was given.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));


				//RED CLIFFS
				destination = "the Red Cliffs";
				// A fresh array replaces the local reference. The blank line inside the
				// initializer adds no element, so this list still has 35 entries.
				possibleCauses = new string[]{

				"from a short walk off a long cliff.  ",
				"in a fight with a hawk.  ",
				"from the cold.  ",
				"from a faulty rope.  ",
				"in a heist.  ",
				"in an ambush by enemy marauders.  ",
				"trying to save a cat.  ",
				"in an encounter with a sea monster.  ",
				"trying to impress the locals.  ",
				"trying to stave off pirates.  ",
				"trying to touch the crystal.  ",
				"in a landslide.  ",
				"in a rock slide.  ",
				"eating suspicious mushrooms.  ",
				"falling from a cliff.  ",
				"trying to catch cicadas.  ",
				"by drowning.  ",
				"in a daring heist.  ",
				"in the crossfire of a high-octane gunfight.  ",
				"in an earthquake.  ",
				"in a monsoon.  ",
				"from mutiny in the ranks.  ",
				"from starvation.  ",
				"from thirst.  ",
				"from a dark shadow.  ",
				"in a fight with the natives.  ",
				"trying to find their way home.  ",
				"after eight days of being lost.  ",
				"from a malfunctioning dynamo.  ",
				"from drinking the water.  ",
				"from climbing after eating.  ",
				"in an airship accident.  ",
				"and the cause is uncertain.  ",
				"from natural causes.  ",
				"from the pox.  "};

				// Index 1. The stored name carries its own leading 'the', as do the other names
				// written that way, so the destination string is used as it stands.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));

				//VARIAN SEA
				destination = "the Varian Sea";
				// Sea-themed causes. Like each list after it, this is a brand-new array, so the
				// two structures already added keep their own contents.
				possibleCauses = new string[]{
				"in a lightning storm.  ",
				"in a fight with a shark.  ",
				"in a fight with the Kraken.  ",
				"in a shipwreck.  ",
				"in a pirate attack.  ",
				"in an ambush by enemy marauders.  ",
				"in a diving accident.  ",
				"in an encounter with a sea serpent.  ",
				"trying to impress the locals.  ",
				"from a rancid foodstock.  ",
				"trying to touch the glowy artifact.  ",
				"in a tidal wave.  ",
				"in a typhoon.  ",
				"eating suspicious fish.  ",
				"falling overboard.  ",
				"trying to catch gulls.  ",
				"by drowning.  ",
				"in daring acrobatics.  ",
				"when the ship's dynamo blew.  ",
				"in a whirlpool.  ",
				"in a monsoon.  ",
				"from mutiny in the ranks.  ",
				"from starvation.  ",
				"from thirst.  ",
				"in a mysterious mist.  ",
				"in a fight with the natives.  ",
				"trying to find their way home.  ",
				"after twenty-three days of being lost.  ",
				"from a breach in the hulls.  ",
				"from drinking the water.  ",
				"from swimming after eating.  ",
				"in a boating accident.  ",
				"and the cause is uncertain.  ",
				"from natural causes.  ",
				"from the pox.  "};

				// Index 2. The closing three entries here are the same shared phrases that end
				// every list except the section-based one further down.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));

				//ROSE CAVES
				destination = "Rose Caves";
				// Cave-themed causes. A later cave destination repeats almost all of this text in
				// a separate array, so editing one list does not change the other.
				possibleCauses = new string[]{
				"in a cave-in.  ",
				"in a fight with a bear.  ",
				"in a fight with a Cave Beetle.  ",
				"from a short walk across a deep pit.  ",
				"in an accident involving dynamite.  ",
				"in an ambush by enemy marauders.  ",
				"in a climbing accident.  ",
				"in an encounter with a Cave Spider.  ",
				"trying to impress the locals.  ",
				"from a horrible disease.  ",
				"trying to touch the cursed gold.  ",
				"from spontaneous combustion.  ",
				"in a rock slide.  ",
				"eating suspicious fungi.  ",
				"falling into a bottomless pit.  ",
				"trying to catch flies.  ",
				"drowning in an underground spring.  ",
				"in daring acrobatics.  ",
				"when the tunneller exploded.  ",
				"in a crevasse.  ",
				"in a pit of quicksand.  ",
				"from treachery in the ranks.  ",
				"from starvation.  ",
				"from thirst.  ",
				"in a suspicious grotto.  ",
				"in a fight with the natives.  ",
				"trying to find their way home.  ",
				"after sixteen days of being lost.  ",
				"from madness.  ",
				"from drinking the water.  ",
				"from climbing after eating.  ",
				"being devoured by a Cave ManTrap plant.  ",
				"and the cause is uncertain.  ",
				"from natural causes.  ",
				"from the pox.  "};

				// Index 3. After this Add the list holds four structures.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));

				//CERIS RIVER BASIN
				destination = "the Ceris River Basin";
				// River-basin causes. As elsewhere, each entry reads as the end of a sentence,
				// with the full stop and spacing already in place.
				possibleCauses = new string[]{
				"in a thunder storm.  ",
				"in a fight with a wolf.  ",
				"in a fight with a bear.  ",
				"from a landslide.  ",
				"in a bandit attack.  ",
				"in an ambush by enemy marauders.  ",
				"in a rafting accident.  ",
				"in an encounter with a Roc.  ",
				"trying to impress the locals.  ",
				"from a rancid foodstock.  ",
				"trying to touch the luminous fungi.  ",
				"in a flash flood.  ",
				"in a hurricane.  ",
				"eating infected fish.  ",
				"falling into the basin.  ",
				"trying to catch fireflies.  ",
				"by drowning.  ",
				"in daring acrobatics.  ",
				"when the raft's dynamo blew.  ",
				"in an embarassing manner.  ",
				"in a highway robbery.  ",
				"from mutiny in the ranks.  ",
				"from starvation.  ",
				"from thirst.  ",
				"in a mysterious fog.  ",
				"in a fight with the natives.  ",
				"trying to find their way home.  ",
				"after seven days of being lost.  ",
				"from a breach in the hulls.  ",
				"from drinking the water.  ",
				"from swimming after eating.  ",
				"in a boating accident.  ",
				"and the cause is uncertain.  ",
				"from natural causes.  ",
				"from the pox.  "};

				// Index 4. The stored name again keeps its leading 'the'.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));

				//LAKE ORO
				destination = "Lake Oro";
				// Lake causes. A later falls destination reuses nearly all of these fragments and
				// differs in one named creature.
				possibleCauses = new string[]{
				"in a terrific storm.  ",
				"in a fight with piranhas.  ",
				"in a fight with a bear.  ",
				"in a fight with The Gracken.  ",
				"in a bandit ambush.  ",
				"in an ambush by enemy marauders.  ",
				"diving onto the rocky floor.  ",
				"in an encounter with Old Strongjaw.  ",
				"trying to impress the locals.  ",
				"from a rancid foodstock.  ",
				"trying to touch the iridescent shell.  ",
				"at high tide.  ",
				"at low tide.  ",
				"eating sickly fish.  ",
				"falling overboard.  ",
				"trying to catch shrews.  ",
				"by drowning.  ",
				"in daring acrobatics.  ",
				"when the boat's dynamo blew.  ",
				"in the undertow.  ",
				"in a blustery windstorm.  ",
				"from mutiny in the ranks.  ",
				"from starvation.  ",
				"from thirst.  ",
				"in a eerie mist.  ",
				"in a fight with the natives.  ",
				"trying to find their way home.  ",
				"after forty days of being lost.  ",
				"when the boat sank.  ",
				"from drinking the water.  ",
				"from swimming after eating.  ",
				"when the boat hit the rocks.  ",
				"and the cause is uncertain.  ",
				"from natural causes.  ",
				"from the pox.  "};

				// Index 5.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));

				//ROYAL BARRIER REEF
				destination = "the Royal Barrier Reef";
				// Reef causes. They mix sea hazards with generic entries such as starvation,
				// thirst and getting lost, which recur across most destinations.
				possibleCauses = new string[]{
				"in a sea storm.  ",
				"in a fight with a school of electric eels.  ",
				"in a fight with the Leviathan.  ",
				"in a shipwreck.  ",
				"in a pirate attack.  ",
				"in an ambush by enemy marauders.  ",
				"from diving too deep.  ",
				"in an encounter with a sea serpent.  ",
				"trying to impress the locals.  ",
				"from a rancid foodstock.  ",
				"trying to touch the shiny coin.  ",
				"in a tidal wave.  ",
				"in a typhoon.  ",
				"eating suspicious shellfish.  ",
				"falling overboard.  ",
				"trying to catch gulls.  ",
				"by drowning.  ",
				"in daring acrobatics.  ",
				"when the diving tanks blew.  ",
				"tangled in the kelp forest.  ",
				"in a monsoon.  ",
				"from mutiny in the ranks.  ",
				"from starvation.  ",
				"from thirst.  ",
				"in a creepy mist.  ",
				"in a fight with the natives.  ",
				"trying to find their way home.  ",
				"after twenty-six days of being lost.  ",
				"from a breach in the hulls.  ",
				"from drinking the water.  ",
				"from swimming after eating.  ",
				"when the airtanks failed.  ",
				"and the cause is uncertain.  ",
				"from natural causes.  ",
				"from the pox.  "};

				// Index 6.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));

				//LAHI GLACIER
				destination = "Lahi Glacier";
				// Glacier causes. A later pass destination repeats this text in its own array.
				possibleCauses = new string[]{
				"in a flash freeze.  ",
				"in a fight with a polar bear.  ",
				"in a fight with the Witch of the North.  ",
				"when the caravan was attacked.  ",
				"in a highway robbery.  ",
				"in an ambush by enemy marauders.  ",
				"by dark voodoo magicks.  ",
				"in an encounter with an Ice Hound.  ",
				"trying to impress the locals.  ",
				"from a rancid foodstock.  ",
				"trying to touch the Mirror of Ice.  ",
				"in a glacial earthquake.  ",
				"in a blizzard.  ",
				"eating frozen fish.  ",
				"from hypothermia.  ",
				"trying to hunt for food.  ",
				"falling on the ice.  ",
				"in daring acrobatics.  ",
				"when the caravan's dynamo froze.  ",
				"when the surface of a frozen lake shattered.  ",
				"in an ice storm.  ",
				"from mutiny in the ranks.  ",
				"from starvation.  ",
				"from thirst.  ",
				"in a thick mist.  ",
				"in a fight with the natives.  ",
				"trying to find their way home.  ",
				"after eighteen days of being lost.  ",
				"from a breach in the ice.  ",
				"from drinking the water.  ",
				"from slipping into a chasm.  ",
				"in a caravan crash.  ",
				"and the cause is uncertain.  ",
				"from natural causes.  ",
				"from the pox.  "};

				// Index 7.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));


				//ANCIENT WAY
				destination = "the Ancient Way";
				// Causes for an ancient road. A later ruins destination repeats this text in its
				// own array, so the two must be edited separately to stay alike.
				possibleCauses = new string[]{
				"in a maelstorm.  ",
				"in a fight with an Ancient Watcher.  ",
				"in a fight with the Titan.  ",
				"from a truck wreck.  ",
				"in a surprise attack.  ",
				"in an ambush by enemy marauders.  ",
				"in a pit trap.  ",
				"in an encounter with an Ancient Lorekeeper.  ",
				"trying to impress the Old Gods.  ",
				"from a rancid foodstock.  ",
				"touching the Black Obelisk.  ",
				"in a collapsed ruin.  ",
				"in an explosive trap.  ",
				"eating suspicious grain.  ",
				"falling into the sacrificial pit.  ",
				"reading the Tome of the World.  ",
				"reading the Death Opus.  ",
				"in daring acrobatics.  ",
				"when the truck's dynamo blew.  ",
				"drinking from the Fountain of Youth.  ",
				"drinking from the Fountain of Immortality.  ",
				"from mutiny in the ranks.  ",
				"from starvation.  ",
				"from thirst.  ",
				"in a dark mist.  ",
				"in a fight with the natives.  ",
				"trying to find their way home.  ",
				"after an eternity of being lost.  ",
				"in an Ancient Gateway.  ",
				"from drinking the water.  ",
				"from eating strange fungi.  ",
				"in an encounter with the Sentinel of the Road.  ",
				"and the cause is uncertain.  ",
				"from natural causes.  ",
				"from the pox.  "};

				// Index 8.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));

				//PARADISE VALLEY
				destination = "Paradise Valley";
				// Valley causes. Entries are free-form fragments, so disease, weather and
				// creatures all sit in the same flat array with no grouping.
				possibleCauses = new string[]{
				"in an electrical storm.  ",
				"in a fight with a bear.  ",
				"in a fight with Sasquatch.  ",
				"when the airship crashed.  ",
				"in a highwayman robbery.  ",
				"in an ambush by enemy marauders.  ",
				"in a landslide.  ",
				"in an encounter with tith golems.  ",
				"trying to impress the locals.  ",
				"from a rancid foodstock.  ",
				"trying to touch the Monk's Relic.  ",
				"in a monsoon.  ",
				"in a flash flood.  ",
				"eating suspicious meat.  ",
				"under a fallen tree.  ",
				"trying to catch fish.  ",
				"of malaria.  ",
				"in daring acrobatics.  ",
				"when the airship's dynamo blew.  ",
				"in a heavy storm.  ",
				"being eaten by a man-eater plant.  ",
				"from mutiny in the ranks.  ",
				"from starvation.  ",
				"from thirst.  ",
				"in a eerie fog.  ",
				"in a fight with the natives.  ",
				"trying to find their way home.  ",
				"after ten days of being lost.  ",
				"from a hunter's trap.  ",
				"from drinking the water.  ",
				"from yellow fever.  ",
				"from a nasty disease.  ",
				"and the cause is uncertain.  ",
				"from natural causes.  ",
				"from the pox.  "};

				// Index 9.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));

				//THE ABYSS
				destination = "the Abyss";
				// Abyss causes. A later mountain pass reuses this text in a separate array.
				possibleCauses = new string[]{
				"in a windstorm.  ",
				"in a fight with a bear.  ",
				"in a fight with the Vampire.  ",
				"from a snapped rope.  ",
				"in a rockfall.  ",
				"in an ambush by enemy marauders.  ",
				"in a climbing accident.  ",
				"in an encounter with a bat swarm.  ",
				"trying to impress the locals.  ",
				"from a rancid foodstock.  ",
				"trying to touch the Diamond of Ages.  ",
				"in a heavy rain.  ",
				"in a landslide.  ",
				"eating a diseased bird.  ",
				"falling from the cliff face.  ",
				"trying to catch hares.  ",
				"before they hit the ground.  ",
				"in daring acrobatics.  ",
				"when the Walker's dynamo blew.  ",
				"after a short walk off a long cliff.  ",
				"in a hunting accident.  ",
				"from mutiny in the ranks.  ",
				"from starvation.  ",
				"from thirst.  ",
				"in a mysterious fog.  ",
				"in a fight with the natives.  ",
				"trying to find their way home.  ",
				"after twelve days of being lost.  ",
				"in a fire.  ",
				"from drinking the water.  ",
				"from eating suspicious fungi.  ",
				"when the Walker exploded.  ",
				"and the cause is uncertain.  ",
				"from natural causes.  ",
				"from the pox.  "};

				// Index 10.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));

				//CROMWELL MOOR
				destination = "Cromwell Moor";
				// Moor causes. A later marsh destination repeats them in a separate array, with
				// one entry spelled differently.
				possibleCauses = new string[]{
				"in a thunderstorm.  ",
				"in a fight with a crocodile.  ",
				"in a fight with an alligator.  ",
				"in a hoverbike crash.  ",
				"in a bandit attack.  ",
				"in an ambush by enemy marauders.  ",
				"from a bout of malaria.  ",
				"in an encounter with a marsh snake.  ",
				"trying to impress the locals.  ",
				"from a rancid foodstock.  ",
				"trying to touch the sickly green crystal.  ",
				"when the tide rose unexpectedly.  ",
				"breathing the swamp gas.  ",
				"eating a green fish.  ",
				"falling into the water.  ",
				"trying to catch kingfishers.  ",
				"from swamp fever.  ",
				"in daring acrobatics.  ",
				"when the hoverbike's dynamo blew.  ",
				"from dysentery.  ",
				"from trench feet.  ",
				"from mutiny in the ranks.  ",
				"from starvation.  ",
				"from thirst.  ",
				"in an encounter with the Swamp Maiden.  ",
				"in a fight with the natives.  ",
				"trying to find their way home.  ",
				"after five days of being lost.  ",
				"from a malfunctioning hoverbike.  ",
				"from drinking the water.  ",
				"from swimming in the water.  ",
				"from gangrene.  ",
				"and the cause is uncertain.  ",
				"from natural causes.  ",
				"from the pox.  "};

				// Index 11.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));

				//AJAVE
				destination = "Ajave";
				// Desert causes, with the shared generic fragments placed at the same positions
				// they occupy in the other lists.
				possibleCauses = new string[]{
				"in an electrical storm.  ",
				"in a fight with a snake.  ",
				"in a fight with a coyote.  ",
				"from heat stroke.  ",
				"in a attack by brigands.  ",
				"in an ambush by enemy marauders.  ",
				"in a quicksand pit.  ",
				"in an encounter with a sand worm.  ",
				"trying to impress the locals.  ",
				"from a rancid foodstock.  ",
				"trying to touch the cursed gold.  ",
				"in a sandstorm.  ",
				"in a tornado.  ",
				"eating desert scorpions.  ",
				"in a windstorm.  ",
				"trying to catch grubs.  ",
				"trying to reach the oasis.  ",
				"in daring acrobatics.  ",
				"when the landship's dynamo blew.  ",
				"in a sandpit.  ",
				"from the blistering heat.  ",
				"from mutiny in the ranks.  ",
				"from starvation.  ",
				"from thirst.  ",
				"in a mysterious cloud of sand.  ",
				"in a fight with the natives.  ",
				"trying to find their way home.  ",
				"after twenty days of being lost.  ",
				"from an explosion on the landship.  ",
				"from drinking the water.  ",
				"from eating a strange purple cacti.  ",
				"in a landship crash.  ",
				"and the cause is uncertain.  ",
				"from natural causes.  ",
				"from the pox.  "};

				// Index 12.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));

				//DONOVAN'S CAVERN
				destination = "Donovan's Cavern";
				// Second cave list. It matches the earlier cave list except for one named
				// encounter, and it is still its own array.
				possibleCauses = new string[]{
				"in a cave-in.  ",
				"in a fight with a bear.  ",
				"in a fight with a Cave Beetle.  ",
				"from a short walk across a deep pit.  ",
				"in an accident involving dynamite.  ",
				"in an ambush by enemy marauders.  ",
				"in a climbing accident.  ",
				"in an encounter with the Dark Hermit.  ",
				"trying to impress the locals.  ",
				"from a horrible disease.  ",
				"trying to touch the cursed gold.  ",
				"from spontaneous combustion.  ",
				"in a rock slide.  ",
				"eating suspicious fungi.  ",
				"falling into a bottomless pit.  ",
				"trying to catch flies.  ",
				"drowning in an underground spring.  ",
				"in daring acrobatics.  ",
				"when the tunneller exploded.  ",
				"in a crevasse.  ",
				"in a pit of quicksand.  ",
				"from treachery in the ranks.  ",
				"from starvation.  ",
				"from thirst.  ",
				"in a suspicious grotto.  ",
				"in a fight with the natives.  ",
				"trying to find their way home.  ",
				"after sixteen days of being lost.  ",
				"from madness.  ",
				"from drinking the water.  ",
				"from climbing after eating.  ",
				"being devoured by a Cave ManTrap plant.  ",
				"and the cause is uncertain.  ",
				"from natural causes.  ",
				"from the pox.  "};

				// Index 13.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));

				//PASS OF THE PALISADES
				destination = "Pass of the Palisades";
				// Mountain-pass causes, repeating the abyss list's text in a separate array.
				possibleCauses = new string[]{
				"in a windstorm.  ",
				"in a fight with a bear.  ",
				"in a fight with the Vampire.  ",
				"from a snapped rope.  ",
				"in a rockfall.  ",
				"in an ambush by enemy marauders.  ",
				"in a climbing accident.  ",
				"in an encounter with a bat swarm.  ",
				"trying to impress the locals.  ",
				"from a rancid foodstock.  ",
				"trying to touch the Diamond of Ages.  ",
				"in a heavy rain.  ",
				"in a landslide.  ",
				"eating a diseased bird.  ",
				"falling from the cliff face.  ",
				"trying to catch hares.  ",
				"before they hit the ground.  ",
				"in daring acrobatics.  ",
				"when the Walker's dynamo blew.  ",
				"after a short walk off a long cliff.  ",
				"in a hunting accident.  ",
				"from mutiny in the ranks.  ",
				"from starvation.  ",
				"from thirst.  ",
				"in a mysterious fog.  ",
				"in a fight with the natives.  ",
				"trying to find their way home.  ",
				"after twelve days of being lost.  ",
				"in a fire.  ",
				"from drinking the water.  ",
				"from eating suspicious fungi.  ",
				"when the Walker exploded.  ",
				"and the cause is uncertain.  ",
				"from natural causes.  ",
				"from the pox.  "};

				// Index 14.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));

				//BLACKWELL MARSH
				destination = "Blackwell Marsh";
				// Marsh causes, repeating the moor list in a separate array.
				possibleCauses = new string[]{
				"in a thunderstorm.  ",
				"in a fight with a crocodile.  ",
				"in a fight with an alligator.  ",
				"in a hoverbike crash.  ",
				"in a bandit attack.  ",
				"in an ambush by enemy marauders.  ",
				"from a bout of malaria.  ",
				"in an encounter with a marsh snake.  ",
				"trying to impress the locals.  ",
				"from a rancid foodstock.  ",
				"trying to touch the sickly green crystal.  ",
				"when the tide rose unexpectedly.  ",
				"breathing the swamp gas.  ",
				"eating a green fish.  ",
				"falling into the water.  ",
				"trying to catch kingfishers.  ",
				"from swamp fever.  ",
				"in daring acrobatics.  ",
				"when the hoverbike's dynamo blew.  ",
				"from dysentary.  ",
				"from trench feet.  ",
				"from mutiny in the ranks.  ",
				"from starvation.  ",
				"from thirst.  ",
				"in an encounter with the Swamp Maiden.  ",
				"in a fight with the natives.  ",
				"trying to find their way home.  ",
				"after five days of being lost.  ",
				"from a malfunctioning hoverbike.  ",
				"from drinking the water.  ",
				"from swimming in the water.  ",
				"from gangrene.  ",
				"and the cause is uncertain.  ",
				"from natural causes.  ",
				"from the pox.  "};

				// Index 15.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));

				//ARCHIVES OF EX-INQUISITOR SELINA
				destination = "the Archives of Ex-Inquisitor Selina";
				// Unlike every other list, each cause here names a section of the destination and
				// none of the shared closing phrases appear. The count is still 35.
				possibleCauses = new string[]{
				"as the boulder crashed down the hallway in Section A4.  ",
				"after mysteriously vanishing in Section A6.  ",
				"when the books toppled from the top shelf in Section A10.  ",
				"when the bookshelves trapped them inside Section A12.  ",
				"crossing the bridge from Section A13 to Section B1.  ",
				"when the floor collapsed in Section B3.  ",
				"from the Shotgun Sentinels in Section B5.  ",
				"from the steam-jets in the walls in Section B7.  ",
				"when the stairs turned into a slide in Section C1.  ",
				"reading the Forbidden Tome in Section C3.  ",
				"drinking from the Pool of Tears in Section C4.  ",
				"from the Pox in Section C7.  ",
				"from the Fungal Spores in Section C9.  ",
				"crossing the gap from Section C13 to Section D1.  ",
				"devouring Tasha's Feast in Section D4.  ",
				"on the spike traps in Section D7.  ",
				"in an encounter with the Section E Guardian.  ",
				"climbing the Wise Tree in Section E10.  ",
				"tasting of Tasha's Garden in Section E11.  ",
				"from looking into the Crystal Mirror in Section F3.  ",
				"helping the Fair Maiden in Section F5.  ",
				"in the pitch darkness of Section F7.  ",
				"gazing into the Endless Void in Section F8.  ",
				"trying to answer the Sphinx in Section F10.  ",
				"leaving footprints in Section G3.  ",
				"lighting a match in Section G7.  ",
				"trying to slay the Incubus in Section G8.  ",
				"after being seduced by the Succubus in Section G12.  ",
				"climbing the Everladder between Section G13 and H1.  ",
				"after six days in the Labyrinth in Section H1.  ",
				"in an encounter with the Minotaur in Section H2.  ",
				"touching the Aether Orb in Section H5.  ",
				"exploring the Ancient Steamship in Section H6.  ",
				"when they gazed upon the Hideous Visage in Section H9.  ",
				"from gazing into the Maw of Madness in Section H13.  "};

				// Index 16.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));

				//LIGHT'S PASS
				destination = "Light's Pass";
				// Second glacier-style list, a separate array with the same text as the earlier
				// glacier list.
				possibleCauses = new string[]{
				"in a flash freeze.  ",
				"in a fight with a polar bear.  ",
				"in a fight with the Witch of the North.  ",
				"when the caravan was attacked.  ",
				"in a highway robbery.  ",
				"in an ambush by enemy marauders.  ",
				"by dark voodoo magicks.  ",
				"in an encounter with an Ice Hound.  ",
				"trying to impress the locals.  ",
				"from a rancid foodstock.  ",
				"trying to touch the Mirror of Ice.  ",
				"in a glacial earthquake.  ",
				"in a blizzard.  ",
				"eating frozen fish.  ",
				"from hypothermia.  ",
				"trying to hunt for food.  ",
				"falling on the ice.  ",
				"in daring acrobatics.  ",
				"when the caravan's dynamo froze.  ",
				"when the surface of a frozen lake shattered.  ",
				"in an ice storm.  ",
				"from mutiny in the ranks.  ",
				"from starvation.  ",
				"from thirst.  ",
				"in a thick mist.  ",
				"in a fight with the natives.  ",
				"trying to find their way home.  ",
				"after eighteen days of being lost.  ",
				"from a breach in the ice.  ",
				"from drinking the water.  ",
				"from slipping into a chasm.  ",
				"in a caravan crash.  ",
				"and the cause is uncertain.  ",
				"from natural causes.  ",
				"from the pox.  "};

				// Index 17.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));


				//RUINS OF OLD VARIS
				destination = "the Ruins of Old Varis";
				// Ruins causes, repeating the ancient-road list in a separate array.
				possibleCauses = new string[]{
				"in a maelstorm.  ",
				"in a fight with an Ancient Watcher.  ",
				"in a fight with the Titan.  ",
				"from a truck wreck.  ",
				"in a surprise attack.  ",
				"in an ambush by enemy marauders.  ",
				"in a pit trap.  ",
				"in an encounter with an Ancient Lorekeeper.  ",
				"trying to impress the Old Gods.  ",
				"from a rancid foodstock.  ",
				"touching the Black Obelisk.  ",
				"in a collapsed ruin.  ",
				"in an explosive trap.  ",
				"eating suspicious grain.  ",
				"falling into the sacrificial pit.  ",
				"reading the Tome of the World.  ",
				"reading the Death Opus.  ",
				"in daring acrobatics.  ",
				"when the truck's dynamo blew.  ",
				"drinking from the Fountain of Youth.  ",
				"drinking from the Fountain of Immortality.  ",
				"from mutiny in the ranks.  ",
				"from starvation.  ",
				"from thirst.  ",
				"in a dark mist.  ",
				"in a fight with the natives.  ",
				"trying to find their way home.  ",
				"after an eternity of being lost.  ",
				"in an Ancient Gateway.  ",
				"from drinking the water.  ",
				"from eating strange fungi.  ",
				"in an encounter with the Sentinel of the Road.  ",
				"and the cause is uncertain.  ",
				"from natural causes.  ",
				"from the pox.  "};

				// Index 18.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));

				//CORDIAL FALLS
				destination = "Cordial Falls";
				// Falls causes. This matches the lake list except for the named beast in the
				// fourth entry.
				possibleCauses = new string[]{
				"in a terrific storm.  ",
				"in a fight with piranhas.  ",
				"in a fight with a bear.  ",
				"in a fight with The Oro Beast.  ",
				"in a bandit ambush.  ",
				"in an ambush by enemy marauders.  ",
				"diving onto the rocky floor.  ",
				"in an encounter with Old Strongjaw.  ",
				"trying to impress the locals.  ",
				"from a rancid foodstock.  ",
				"trying to touch the iridescent shell.  ",
				"at high tide.  ",
				"at low tide.  ",
				"eating sickly fish.  ",
				"falling overboard.  ",
				"trying to catch shrews.  ",
				"by drowning.  ",
				"in daring acrobatics.  ",
				"when the boat's dynamo blew.  ",
				"in the undertow.  ",
				"in a blustery windstorm.  ",
				"from mutiny in the ranks.  ",
				"from starvation.  ",
				"from thirst.  ",
				"in a eerie mist.  ",
				"in a fight with the natives.  ",
				"trying to find their way home.  ",
				"after forty days of being lost.  ",
				"when the boat sank.  ",
				"from drinking the water.  ",
				"from swimming after eating.  ",
				"when the boat hit the rocks.  ",
				"and the cause is uncertain.  ",
				"from natural causes.  ",
				"from the pox.  "};

				// Index 19, the last destination. Random.Range(0, 20) in GetRandomExploration
				// reaches it as its highest possible result.
				PossibleExplorations.Add( new ExplorationStructure(destination,possibleCauses));

				// Set last, so if Init throws partway through, the flag stays false and the next
				// GetPossibleExplorations read retries the whole build.
				initialized = true;

    }
    
		/// <summary>
		/// Returns one of the twenty destinations with equal chance, each 1/20. Unity's integer
		/// Random.Range excludes its upper bound, so with 20 entries it yields 0 to 19 and never
		/// indexes past the end.
		/// </summary>
		public static ExplorationStructure GetRandomExploration()
    {
        // The property is read first: C# evaluates the indexed expression before its argument, so
        // Init has already filled the list by the time PossibleExplorations.Count is read.
        return GetPossibleExplorations[Random.Range(0, PossibleExplorations.Count)];
			
    }

    /// <summary>
    /// No lazy guard, so Init must already have run. Random.Range(0, 20) gives 0 to 19, each
    /// population word is equally likely, and the pick keeps its trailing space.
    /// </summary>
    public static string GetRandomPopulation()
    {
        return PossiblePopulations[Random.Range(0, PossiblePopulations.Count)];
    }

    /// <summary>
    /// Same precondition as GetRandomPopulation: Init must already have filled the list. Each of
    /// the twenty entries is equally likely.
    /// </summary>
    public static string GetRandomKnowledge()
    {
        return PossibleKnowledges[Random.Range(0, PossibleKnowledges.Count)];
    }

    /// <summary>
    /// Reads PossibleTreasures directly, so it needs Init to have run first. With 20 entries,
    /// Random.Range(0, 20) covers every index.
    /// </summary>
    public static string GetRandomTreasure()
    {
        return PossibleTreasures[Random.Range(0, PossibleTreasures.Count)];
    }

    /// <summary>
    /// With 16 entries, Random.Range(0, 16) returns 0 to 15. It has the same Init precondition as
    /// the other string pickers.
    /// </summary>
    public static string GetRandomPrecious()
    {
        return PossiblePrecious[Random.Range(0, PossiblePrecious.Count)];
    }
}
