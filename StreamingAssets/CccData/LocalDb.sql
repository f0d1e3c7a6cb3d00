-- The game's local database (Config.CccDataPath/LocalDb.bytes), as SQL. The build runs this file
-- through sqlite3 into LocalDb.bytes. Every table and column the code reads, each headed by its
-- reader; lists are text split on the separator the reader names. Rows are the plainest that let
-- the jobs reading them run; a job that needs more adds its rows here.

-- TextMgr.GetStr: text by id.
CREATE TABLE Text (id INTEGER PRIMARY KEY, text TEXT);
INSERT INTO Text VALUES (1001, 'You fell asleep.');
INSERT INTO Text VALUES (100050, 'Confirm');
INSERT INTO Text VALUES (100051, 'Cancel');
INSERT INTO Text VALUES (102987, 'Swing together!');
INSERT INTO Text VALUES (103078, 'Round {0}');
INSERT INTO Text VALUES (102907, 'Leave the swing game?');
INSERT INTO Text VALUES (100567, '{0} day');
INSERT INTO Text VALUES (100568, '{0} days');
-- TextConst's loose words: money, GameUtils.MinuteConverTime's units (each after its number), the
-- months, the fast mode's questions and the bug box.
INSERT INTO Text VALUES (100382, 'Gold'), (201371, 'Time'), (201372, 'd '), (201373, 'h '), (201374, 'min'),
    (201375, 's'), (101000, 'Not enough time.'), (100513, 'Shopping'), (100514, 'It is late: you fall asleep.');
INSERT INTO Text VALUES (100434, 'January'), (100435, 'February'), (100436, 'March'), (100437, 'April'), (100438, 'May'),
    (100439, 'June'), (100440, 'July'), (100441, 'August'), (100442, 'September'), (100443, 'October'),
    (100444, 'November'), (100445, 'December');
INSERT INTO Text VALUES (64, 'Apply fast mode?'), (72, 'Are you sure?'),
    (101029, 'Fast mode takes effect after the game restarts. Go on?'), (101083, 'Found a bug?');

-- WeatherData.GetWeather (WeatherModule): ID is the season (0 spring .. 3 winter); each week is
-- "type_weight" entries split on ','; an entry's position is the WeatherState it stands for.
CREATE TABLE Weather (ID INTEGER, Week1 TEXT, Week2 TEXT, Week3 TEXT, Week4 TEXT);
INSERT INTO Weather VALUES (0, '0_6,1_2,2_2', '0_6,1_2,2_2', '0_6,1_2,2_2', '0_6,1_2,2_2');
INSERT INTO Weather VALUES (1, '0_7,1_1,2_2', '0_7,1_1,2_2', '0_7,1_1,2_2', '0_7,1_1,2_2');
INSERT INTO Weather VALUES (2, '0_5,1_2,2_2,3_1', '0_5,1_2,2_2,3_1', '0_5,1_2,2_2,3_1', '0_5,1_2,2_2,3_1');
INSERT INTO Weather VALUES (3, '0_4,1_2,2_0,3_1,4_2,5_1', '0_4,1_2,2_0,3_1,4_2,5_1', '0_4,1_2,2_0,3_1,4_2,5_1', '0_4,1_2,2_0,3_1,4_2,5_1');

-- SwingGameData.GetDrawLinePatternById (SwingGameRunner): bubble and dialog ids split on ','.
CREATE TABLE SwingGame (SwingGame_ID INTEGER, BubbleBegin TEXT, BubbleSecondRound TEXT, DialogEndHappy TEXT, DialogEndUnHappy TEXT,
    ForceMin REAL, ForceMax REAL, FlyAngle REAL, MatchAngleDelta REAL, MatchTime REAL, GameTime REAL);
-- The angles are the rope's from the swing's forward, 90 at rest: FlyAngle is past it, backwards.
INSERT INTO SwingGame VALUES (1, '1', '2', '3', '4', 10, 50, 165, 7, 5, 120);
-- The end lines (SwingGameRunner.ShowDialog reads "id_0": the Text of that id).
INSERT INTO Text VALUES (3, 'That was fun!'), (4, 'That was no fun.');

-- Place-item data (PlaceItemData, read by PlaceItemDataMgr, which looks rows up by the layout's
-- prefab name and group).
CREATE TABLE Place_Item (Prefab_Path TEXT, drop_Type INTEGER, Defence REAL, HP_Max REAL, Drop_ID INTEGER, Extra_Type INTEGER,
    Extra_ID INTEGER, Extra_Rate REAL, Boom_Effect TEXT, Faction_ID INTEGER, Hit_Audio INTEGER, Boom_Audio INTEGER,
    Extra_DropRate REAL, Extra_DropID INTEGER);

-- FavorConfCreator (FavorManagerConfInfo): tag ids split on ';'; a tier's dialogs are
-- "special|tag_dialog$tag_dialog" (every rating reads the tag list, so none is "0"); a favor value
-- is "default|tag_gain$tag_gain"; "0" is no birthday or festival dialog, else five '$' parts;
-- Type is when the gift count resets (1 daily, 2 Mondays, 3 the first of the month).
CREATE TABLE Gift (Gift_ID INTEGER, TagID_Excellent TEXT, TagID_Like TEXT, TagID_Dislike TEXT, TagID_Hate TEXT,
    Dialogs_Excellent TEXT, Dialogs_Like TEXT, Dialogs_Dislike TEXT, Dialogs_Hate TEXT, Dialogs_Neutral TEXT,
    Favor_Excellent TEXT, Favor_Like TEXT, Favor_Dislike TEXT, Favor_Hate TEXT, Favor_Neutral TEXT,
    Dialogs_Refuse TEXT, Dialogs_Birthday TEXT, Dialogs_Festival TEXT, MaxGiveGift INTEGER, Type INTEGER, CanGift INTEGER);
INSERT INTO Gift VALUES (1, '0', '1', '0', '0', '102|', '103|', '104|', '104|', '101|', '10|', '5|', '-2|', '-5|', '1|',
    '0', '0', '0', 2, 1, 1);

-- NpcInstanceModule (NpcInstanceData): Coordinate and Rotation are "x,y,z". NPC rows come with
-- the NPC job.
CREATE TABLE Npc_resource_table (Id INTEGER, Scene_name TEXT, Coordinate TEXT, Rotation TEXT);

-- TrialRandomDungeonRuleData.LoadDataBase (GetOrdinal).
CREATE TABLE Trial_Dungeon (id INTEGER, description INTEGER, game_rules INTEGER, max_layer TEXT, max_room TEXT, boss_room TEXT,
    little_monsterId TEXT, boss_Id TEXT, common_chestId INTEGER, best_chestId INTEGER, spend_time INTEGER, reward TEXT,
    grade TEXT, picture TEXT, life INTEGER);
INSERT INTO Trial_Dungeon VALUES (1, 0, 0, '1_3', '3_5', 'TrialRandomDungeon/OtherRooms/roomcenter', '1_1', '1_1', 1, 1, 600,
    '1500000_1', '1_1', '', 3);
-- The level select offers every difficulty of a row; the second is unlocked by clearing the first.
INSERT INTO Trial_Dungeon VALUES (2, 0, 1, '1_2', '3_5', 'TrialRandomDungeon/OtherRooms/roomcenter', '1_1', '1_1', 1, 1, 300,
    '1500000_2', '3_3', '', 2);

-- OrderDishedGameDataLoader (DishesTagDialog, NpcOrderDishesGameInfo): Food_GameMode is
-- "mode,chance" entries split on ';'.
CREATE TABLE Food_Dialog (FoodTag_ID INTEGER, FoodTag_Name INTEGER);
INSERT INTO Food_Dialog VALUES (1, 0);
INSERT INTO Food_Dialog VALUES (2, 0);
CREATE TABLE Food_Group (Food_GroupID INTEGER, Food_GameMode TEXT, LikeFood_Tag TEXT, DislikeFood_Tag TEXT, Food_Maximum INTEGER,
    Food_Minimum INTEGER);
INSERT INTO Food_Group VALUES (1, '1,1', '1', '2', 3, 1);

-- FarmMachineData.GetMachineData (power, buff and drying machines): Type 1 power, 2 buff;
-- Time_Max above 0 fuel, 0 wind, -1 grid, below -1 hybrid.
CREATE TABLE Farm_Machine (ID INTEGER, Type INTEGER, Effect_Working INTEGER, Audio INTEGER, Name INTEGER, Time_Max INTEGER,
    Load_Number INTEGER, Buff_Coef REAL);
INSERT INTO Farm_Machine VALUES (1, 1, 0, 0, 0, 0, 1, 1);
INSERT INTO Farm_Machine VALUES (2, 2, 0, 0, 0, -1, 1, 1.5);

-- FishBowl (FishBowlData), FishFeedItem, FishInFishBowl (FishData): Scale split on ','.
CREATE TABLE Fish_Jar (ItemId INTEGER, FishAmount REAL, FishAmount_Max REAL);
INSERT INTO Fish_Jar VALUES (1, 2, 4);
CREATE TABLE Fish_Food (ItemId INTEGER, HpMax REAL);
INSERT INTO Fish_Food VALUES (2, 10);
CREATE TABLE Fish_Att (ItemId INTEGER, HpMax REAL, SurvivalDays REAL, ProductionCycle INTEGER, PrefabPath TEXT, Scale TEXT);
INSERT INTO Fish_Att VALUES (3, 10, 7, 3, '', '1,1');

-- NpcOrderData, OrganizationOrderData, RequirementData, RequirementGroupData (LoadDataBase,
-- GetOrdinal): "-1" is no personal requirement; ranges are "min-max"; itemReq is "id_min-max";
-- level is "level[_rank]"; season and weather are ',' lists or "-1" for any.
CREATE TABLE order_deliver_npc (deliver_npc INTEGER, orgId INTEGER, Req_Des_Dial TEXT, paper TEXT);
INSERT INTO order_deliver_npc VALUES (4000001, -1, '1|102201|104', 'Mission/boardPaper/BoardPaper_commerce');
CREATE TABLE order_deliver_org (orgId INTEGER, orgName INTEGER, Req_Des_NpcDial TEXT, paper TEXT);
INSERT INTO order_deliver_org VALUES (1, 0, '-1', '');
CREATE TABLE order_rewards (orderId INTEGER, itemReq TEXT, gold TEXT, exp TEXT, relationship TEXT, workshoppt TEXT, level TEXT,
    weight INTEGER, deadline INTEGER, season TEXT, weather TEXT);
INSERT INTO order_rewards VALUES (1, '1500000_1-3', '100-200', '10-20', '1-2', '1-2', '1', 1, 3, '-1', '-1');
CREATE TABLE req_type (typeId INTEGER, order_Rewards TEXT);
INSERT INTO req_type VALUES (1, '1');

-- ResearchChoice, ResearchItem (BlueprintResearchManager, GetOrdinal): creation_list is "id_count"
-- split on ','; require_item "0" or "chance_progress"; item_list "id_count" split on ';'.
CREATE TABLE research_choice (id INTEGER, cd_count INTEGER, creation_list TEXT);
INSERT INTO research_choice VALUES (1, 1, '1_1');
CREATE TABLE research_list (id INTEGER, research_speed TEXT, require_item TEXT, item_list TEXT, start_mail INTEGER, end_mail INTEGER);
INSERT INTO research_list VALUES (1, '1', '0', '1500000_1', 0, 0);

-- CatchCowRewardMgr (CatchCowRewardData): the row's position is the catch count; each column is
-- "id,count" entries split on ';'.
CREATE TABLE GameRewards_CatchCow (Cow TEXT, SmallCow TEXT, Horse TEXT, Sheep TEXT, Common TEXT);
INSERT INTO GameRewards_CatchCow VALUES ('', '', '', '', '');
INSERT INTO GameRewards_CatchCow VALUES ('1500000,1', '1500000,1', '1500000,1', '1500000,1', '1500000,1');
-- The catch-cow's fades in and out, the tip when the player is too tired, the question when he
-- leaves a round early, and the summary's two lines.
INSERT INTO Text VALUES (100407, 'Off to catch cows!'), (100408, 'Time is up.'), (100426, 'You are too tired to catch cows.'),
    (101044, 'Leave the game now?'), (100523, 'Finished!'), (100474, 'Esc to leave');

-- UIGuideModule: the first-time guides' texts, Text 103100 + the GuideType (catch cow, slot
-- machine, swing).
INSERT INTO Text VALUES (103100, 'Click to throw the rope over a cow, then hold to pull it in.');
INSERT INTO Text VALUES (103101, 'Choose a stake, pull the lever and stop the reels.');
INSERT INTO Text VALUES (103102, 'Swing in time with your partner: push when the swings match.');

-- VoxelTarget (VoxelTypeInfo).
CREATE TABLE Voxel_Material (VoxelType INTEGER, VsoundID INTEGER, VeffectID INTEGER, Damage INTEGER, DropId INTEGER);
INSERT INTO Voxel_Material VALUES (1, 0, 0, 1, 0);

-- ui
-- MailFactory.Create (MailManager, the mailbox): a letter by id; type is a MailType (0 common,
-- 1 gift, 2 mission, 3 newspaper, 4 notification, 5 learn creation, 6 date message); title,
-- content and sender are Text ids (a notification's content holds {0} for its days); icon is a
-- sprite path. The AddMail command sends ids 1 to 24.
CREATE TABLE Mail (id INTEGER PRIMARY KEY, type INTEGER, title INTEGER, content INTEGER, sender INTEGER, icon TEXT);
INSERT INTO Mail VALUES
(1, 0, 900001, 900002, 900004, 'Mail/Mail1_1'),
(2, 0, 900001, 900002, 900004, 'Mail/Mail1_1'),
(3, 4, 900001, 900003, 900004, 'Mail/Mail1_1'),
(4, 1, 900001, 900002, 900004, 'Mail/Mail1_1'),
(5, 2, 900001, 900002, 900004, 'Mail/Mail1_1'),
(6, 3, 900001, 900002, 900004, 'Mail/Mail1_1'),
(7, 5, 900001, 900002, 900004, 'Mail/Mail1_1'),
(8, 6, 900001, 900002, 900004, 'Mail/Mail1_1'),
(9, 0, 900001, 900002, 900004, 'Mail/Mail1_1'),
(10, 0, 900001, 900002, 900004, 'Mail/Mail1_1'),
(11, 0, 900001, 900002, 900004, 'Mail/Mail1_1'),
(12, 0, 900001, 900002, 900004, 'Mail/Mail1_1'),
(13, 0, 900001, 900002, 900004, 'Mail/Mail1_1'),
(14, 0, 900001, 900002, 900004, 'Mail/Mail1_1'),
(15, 0, 900001, 900002, 900004, 'Mail/Mail1_1'),
(16, 0, 900001, 900002, 900004, 'Mail/Mail1_1'),
(17, 0, 900001, 900002, 900004, 'Mail/Mail1_1'),
(18, 0, 900001, 900002, 900004, 'Mail/Mail1_1'),
(19, 0, 900001, 900002, 900004, 'Mail/Mail1_1'),
(20, 0, 900001, 900002, 900004, 'Mail/Mail1_1'),
(21, 0, 900001, 900002, 900004, 'Mail/Mail1_1'),
(22, 0, 900001, 900002, 900004, 'Mail/Mail1_1'),
(23, 0, 900001, 900002, 900004, 'Mail/Mail1_1'),
(24, 0, 900001, 900002, 900004, 'Mail/Mail1_1');
INSERT INTO Text VALUES (900001, 'A letter');
INSERT INTO Text VALUES (900002, 'Hello from the village.');
INSERT INTO Text VALUES (900003, 'Your research will be done in {0}.');
INSERT INTO Text VALUES (900004, 'The mayor');

-- items
-- ItemDataMgr (ItemCommon and ItemBaseConfData through DbReader): type, tags, gift_tags and skills
-- are ',' lists; sell_price is "money_count"; flags are 0 or 1; mount is "resPath:boneName"
-- entries split on ';' (held model first); durability 0 never wears; intend the FilterType the held
-- item aims at (1 the voxel terrain, 2 trees, 6 stones).
CREATE TABLE Item (id INTEGER, name INTEGER, desc INTEGER, icon TEXT, type TEXT, stack INTEGER, tags TEXT,
    gift_tags TEXT, sell_price TEXT, buy_price INTEGER, can_sell INTEGER, can_discard INTEGER, recycle_tag INTEGER,
    is_gift INTEGER, gift_model TEXT, energy INTEGER, both_hands INTEGER, always_on_hand INTEGER, intend INTEGER,
    skills TEXT, mount TEXT, equip_type INTEGER, durability REAL, rate REAL, dig_grid INTEGER, dig_intensity REAL,
    equip_man TEXT, equip_woman TEXT);
INSERT INTO Item VALUES (1500000, 110100, 0, 'Sprites/Item/1500000', '3', 99, '1', '1', '10_1', 20, 1, 1, 1,
    1, '', 30, 0, 0, 0, '', '', 0, 0, 1, 3, 50, '', '');
INSERT INTO Item VALUES (1004001, 110110, 0, 'Sprites/Item/1004001', '0', 1, '', '', '50_1', 100, 1, 0, 0,
    0, '', 0, 0, 0, 2, '3', 'Models/Tools/Axe:Bip001 R Hand', 0, 20, 1, 3, 50, '', '');
INSERT INTO Item VALUES (1007001, 110111, 0, 'Sprites/Item/1007001', '0', 1, '', '', '50_1', 100, 1, 0, 0,
    0, '', 0, 0, 0, 6, '3', 'Models/Tools/Pickaxe:Bip001 R Hand', 0, 20, 1, 3, 50, '', '');
-- The drill digs the voxel terrain (its held model's VoxelDrill) with its dig_grid and dig_intensity.
INSERT INTO Item VALUES (1006001, 110128, 0, 'Sprites/Item/1006001', '0', 1, '', '', '50_1', 100, 1, 0, 0,
    0, '', 0, 0, 0, 1, '3', 'Models/Tools/Drill:Bip001 R Hand', 0, 20, 1, 2, 80, '', '');
INSERT INTO Text VALUES (110128, 'Drill');
INSERT INTO Item VALUES (2000001, 110118, 0, 'Sprites/Item/2000001', '1', 10, '', '', '5_1', 10, 1, 1, 2,
    0, '', 60, 0, 0, 0, '', '', 0, 0, 1, 3, 50, '', '');
INSERT INTO Text VALUES (110110, 'Axe'), (110111, 'Pickaxe');
INSERT INTO Text VALUES (110118, 'Wood'), (110119, 'Axe blueprint'), (110120, 'Apple recipe');
-- ItemDropManager (drop lists): items are "itemId_count_chance" entries split on ',', chance in
-- percent, 100 when left out.
CREATE TABLE Item_Drop (id INTEGER, items TEXT);
INSERT INTO Item_Drop VALUES (1, '1500000_2,2000001_1_50');
-- CompoundManager (CompoundItem): type is the EnumCompound, plug_type 0 the workbench; require is up
-- to three "id_count" split on ';'; extra an optional bonus "id_count".
CREATE TABLE Compound (book_id INTEGER, item_id INTEGER, type INTEGER, plug_type INTEGER, unlock_lv INTEGER,
    plug_time INTEGER, unlock_cost INTEGER, game_level INTEGER, require TEXT, extra TEXT);
INSERT INTO Compound VALUES (4000001, 1004001, 0, 0, 0, 0, 100, 1, '2000001_2;1500000_1', '');
INSERT INTO Compound VALUES (4000002, 1500000, 2, 1, 0, 30, 50, 1, '2000001_1', '1500000_1');
INSERT INTO Compound VALUES (4000003, 1500000, 2, 2, 0, 30, 50, 1, '2000001_1', '');
INSERT INTO Item VALUES (4000001, 110119, 0, 'Sprites/Item/4000001', '4', 1, '', '', '10_1', 20, 1, 1, 0,
    0, '', 0, 0, 0, 0, '', '', 0, 0, 1, 3, 50, '', '');
INSERT INTO Item VALUES (4000002, 110120, 0, 'Sprites/Item/4000002', '4', 1, '', '', '10_1', 20, 1, 1, 0,
    0, '', 0, 0, 0, 0, '', '', 0, 0, 1, 3, 50, '', '');

-- fx
-- EffectMgr (EffectData): effect prefab by id.
CREATE TABLE Effect (id INTEGER, path TEXT);
-- 3014 an item shown in an automata's output slot, 3034 a spawn point's monsters appearing, 3037
-- the swing game's high five.
INSERT INTO Effect VALUES (3014, 'Effect/3014'), (3034, 'Effect/3034'), (3037, 'Effect/3037');
INSERT INTO Effect VALUES (1000017, 'Effect/1000017');
-- AudioPlayer (AudioData): a sound's clip under Resources and the mixer group it plays through.
CREATE TABLE Audio (id INTEGER, path TEXT, output TEXT);
INSERT INTO Audio VALUES (1, 'Audio/UI/Open', 'UI');
INSERT INTO Audio VALUES (65, 'Audio/UI/Switch', 'UI');
INSERT INTO Audio VALUES (1002, 'Audio/Bgm/EditPlayer', 'Music');
INSERT INTO Audio VALUES (12001, 'Audio/Bgm/Start', 'Music');
INSERT INTO Audio VALUES (130003, 'Audio/Bgm/PK', 'Music');
INSERT INTO Audio VALUES (2, 'Audio/Bgm/Battle', 'Music');
INSERT INTO Audio VALUES (2001, 'Audio/Voice/Hello', 'Voice');
-- UI cues: 17 a part or blueprint put in place, 18 a craft collected, 63 a machine's menu opening,
-- 68 a confirm or question; 52083 a creation or repair finished.
INSERT INTO Audio VALUES (17, 'Audio/UI/Place', 'UI'), (18, 'Audio/UI/Collect', 'UI'), (63, 'Audio/UI/MachineOpen', 'UI'),
    (68, 'Audio/UI/Confirm', 'UI'), (52083, 'Audio/UI/Finish', 'UI');
-- Play sounds: 7 equipping; 505 a spawn point's monsters appearing; the slot machine's 43003 button,
-- 43004 start, 43005 fail, 43006 win, 43007 special win and 43008 reels; 70008 a generator
-- switched on or off.
INSERT INTO Audio VALUES (7, 'Audio/UI/Equip', 'UI'), (505, 'Audio/Monster/Spawn', 'Env'),
    (43003, 'Audio/SlotMachine/Button', 'Effect'), (43004, 'Audio/SlotMachine/Start', 'Effect'),
    (43005, 'Audio/SlotMachine/Fail', 'Effect'), (43006, 'Audio/SlotMachine/Win', 'Effect'),
    (43007, 'Audio/SlotMachine/SpecialWin', 'Effect'), (43008, 'Audio/SlotMachine/Reels', 'Env'),
    (70008, 'Audio/Home/Generator', 'Env');

-- social
-- NpcRepository (NpcData): Interact is the InteractType flag mask (1 talk, 2 gift, 4 spar, 0x800 play,
-- 0x1000 its start, 0x2000 its end, 0x8000 marriage, ...); Birthday
-- "M/D"; Date_Time "hh:mm:ss-hh:mm:ss" windows split on ';'; FestivalTag, SayHi and SayBye ',' lists.
CREATE TABLE NpcRepository (ID INTEGER, Actor_ID INTEGER, Name_ID INTEGER, Identity INTEGER, Gender INTEGER,
    Talk_ID INTEGER, Store_ID INTEGER, VoiceLine_ID INTEGER, Faction_ID INTEGER, Gift_ID INTEGER, Inital_Favor INTEGER,
    Favor_Combat INTEGER, AddLike INTEGER, PK_BaseID INTEGER, Food_GroupID INTEGER, Date_GrpID INTEGER, Date_Time TEXT, TeeterGame_ID INTEGER,
    SwingGame_ID INTEGER, ConstellationGame_ID INTEGER, AudioLip TEXT, FestivalTag TEXT, Interact INTEGER, Birthday TEXT,
    SayHi TEXT, SayBye TEXT);
INSERT INTO NpcRepository VALUES (4000001, 4000001, 102001, 102002, 1, 1, 0, 0, 0, 1, 0, 100, 1, 1, 1, 1,
    '08:00:00-10:00:00;14:00:00-16:00:00', 1, 1, 1, '', 'Snow', 47111, '3/15', '', '');
-- NpcTalkData (NpcRepository, by Talk_ID): dialog units for confessing, proposing, breaking up;
-- text ids picked at random for each turn of a date or play meeting (EGMgr), ',' lists.
CREATE TABLE Date_Dialog (Talk_ID INTEGER, Confess_Accept TEXT, Confess_Refuse TEXT, Confess_LackItem TEXT,
    Propose_Accept TEXT, Propose_Refuse TEXT, Propose_LackItem TEXT, BreakUp TEXT, Date_Start TEXT, Play_Start TEXT,
    Date_MissedContract TEXT, Play_MissedContract TEXT, Date_GiveUpHappy TEXT, Play_GiveUpHappy TEXT,
    Date_GiveUpUnHappy TEXT, Play_GiveUpUnHappy TEXT, Date_ActionValueHappy TEXT, Play_ActionValueHappy TEXT,
    Date_ActionValueUnHappy TEXT, Play_ActionValueUnHappy TEXT, Date_TimeOutHappy TEXT, Play_TimeOutHappy TEXT,
    Date_TimeOutUnHappy TEXT, Play_TimeOutUnHappy TEXT, Date_MoodValue TEXT, Play_MoodValue TEXT,
    Date_Interrupt TEXT, Play_Interrupt TEXT, Date_Jealous TEXT, Play_Jealous TEXT);
INSERT INTO Date_Dialog VALUES (1, '103', '104', '104', '103', '104', '104', '104', '102111', '102111', '102112', '102112',
    '102113', '102113', '102114', '102114', '102113', '102113', '102114', '102114', '102113', '102113', '102114', '102114',
    '102113', '102113', '102114', '102114', '102115', '102115');
-- FavorRelationshipData: the tier (FavorRelationshipId) and its favor band [Min_Value, Max_Value);
-- Up_ID and Down_ID the tier a value past the band moves to, -1 none; Type 1 friend, 2 lover,
-- 3 couple; chances "low,high" across the band.
CREATE TABLE Favor_Relationship (ID INTEGER, Name_ID INTEGER, Type INTEGER, Min_Value INTEGER, Max_Value INTEGER,
    Up_ID INTEGER, Down_ID INTEGER, Can_Express INTEGER, Express_Chance TEXT, Can_Propose INTEGER, Propose_Chance TEXT,
    Upgrade_Tips INTEGER, Downgrade_Tips INTEGER);
INSERT INTO Favor_Relationship VALUES (1, 101017, 1, -51, -30, 2, -1, 0, '', 0, '', 100548, 100547);
INSERT INTO Favor_Relationship VALUES (2, 101018, 1, -30, 0, 3, 1, 0, '', 0, '', 100548, 100547);
INSERT INTO Favor_Relationship VALUES (3, 101003, 1, 0, 50, 4, 2, 0, '', 0, '', 100548, 100547);
INSERT INTO Favor_Relationship VALUES (4, 101004, 1, 50, 150, 5, 3, 0, '', 0, '', 100548, 100547);
INSERT INTO Favor_Relationship VALUES (5, 101005, 1, 150, 300, 6, 4, 0, '', 0, '', 100548, 100547);
INSERT INTO Favor_Relationship VALUES (6, 101006, 1, 300, 450, 7, 5, 0, '', 0, '', 100548, 100547);
INSERT INTO Favor_Relationship VALUES (7, 101007, 1, 450, 600, 8, 6, 0, '', 0, '', 100548, 100547);
INSERT INTO Favor_Relationship VALUES (8, 101008, 1, 600, 800, 9, 7, 0, '', 0, '', 100548, 100547);
INSERT INTO Favor_Relationship VALUES (9, 101009, 1, 800, 1001, -1, 8, 1, '0.3,0.9', 0, '', 100548, 100547);
INSERT INTO Favor_Relationship VALUES (10, 101010, 2, 0, 300, 11, -1, 0, '', 0, '', 100548, 100547);
INSERT INTO Favor_Relationship VALUES (11, 101010, 2, 300, 600, 12, 10, 0, '', 0, '', 100548, 100547);
INSERT INTO Favor_Relationship VALUES (12, 101010, 2, 600, 900, 13, 11, 0, '', 0, '', 100548, 100547);
INSERT INTO Favor_Relationship VALUES (13, 101010, 2, 900, 1001, -1, 12, 0, '', 1, '0.5,1', 100548, 100547);
INSERT INTO Favor_Relationship VALUES (14, 101014, 3, 0, 800, 15, 16, 0, '', 0, '', 100548, 100547);
INSERT INTO Favor_Relationship VALUES (15, 101014, 3, 800, 1001, -1, 14, 0, '', 0, '', 100548, 100547);
INSERT INTO Favor_Relationship VALUES (16, 101016, 3, -51, 0, 14, -1, 0, '', 0, '', 100548, 100547);
-- FavorInfluenceManager (FavorRelationInfluenceData): "tier:modifier$modifier" split on ';', tiers
-- ascending; a modifier is FeatureModule's "Type_param".
CREATE TABLE Favor_Influence (Npc_ID INTEGER, Params TEXT);
INSERT INTO Favor_Influence VALUES (4000001, '5:TalkFavor_0.1;10:TalkFavor_0.2$GiftFavor_0.2');
-- Conversations (ConvBase, ConvSegment, ConvTalk): a base is a sentence (Type 0) or an option
-- (Type 1) with its text; a segment's Bases are lines "sentence&option&option=branch_branch" split
-- on ';'; Speaker and SpeakTo -1 the villager talked to, -2 the player; a talk's Segments in order.
CREATE TABLE Conv_Base (ID INTEGER, Type INTEGER, Trans_ID INTEGER, Animation TEXT, Expression TEXT);
INSERT INTO Conv_Base VALUES (101, 0, 102101, '', '');
INSERT INTO Conv_Base VALUES (102, 0, 102102, '', '');
INSERT INTO Conv_Base VALUES (103, 0, 102103, '', '');
INSERT INTO Conv_Base VALUES (104, 0, 102104, '', '');
INSERT INTO Conv_Base VALUES (105, 1, 102105, '', '');
INSERT INTO Conv_Base VALUES (106, 1, 102106, '', '');
CREATE TABLE Conv_Segment (ID INTEGER, Speaker INTEGER, SpeakTo INTEGER, Bases TEXT);
INSERT INTO Conv_Segment VALUES (1, -1, -2, '101;102&105&106=2_3');
INSERT INTO Conv_Segment VALUES (2, -1, -2, '103');
INSERT INTO Conv_Segment VALUES (3, -1, -2, '104');
CREATE TABLE Conv_Talk (ID INTEGER, Segments TEXT);
INSERT INTO Conv_Talk VALUES (1, '1,2,3');
-- FreeTalk: Type 0 first meeting, 1 everyday (one a day), 2 in the scene named by Condition,
-- 3 jealous, 4 while mission Condition runs, 5 once after mission Condition is done; Dialog a unit.
CREATE TABLE Free_Talk (NPC_ID INTEGER, Type INTEGER, Condition TEXT, Dialog TEXT);
INSERT INTO Free_Talk VALUES (4000001, 0, '', '101');
INSERT INTO Free_Talk VALUES (4000001, 1, '', '102');
INSERT INTO Free_Talk VALUES (4000001, 1, '', '103');
-- MissionTalk, MissionProcessManager.GetSubmitTalk: dialog units a mission starts and ends with.
CREATE TABLE Mission_Talk (Mission_ID INTEGER, Start_Talk TEXT, Submit_Talk TEXT);
INSERT INTO Mission_Talk VALUES (1, '1_2', '104');
-- StoreTalk: what a shopkeeper says before the shop opens.
CREATE TABLE Store_Talk (Store_ID INTEGER, Dialog TEXT);
INSERT INTO Store_Talk VALUES (1, '102');
-- MissionRewards: Items and Favor "id_count" split on ',' (Favor's id a villager).
CREATE TABLE Mission_Rewards (Mission_ID INTEGER, Money INTEGER, Exp INTEGER, Reputation INTEGER, Items TEXT, Favor TEXT);
INSERT INTO Mission_Rewards VALUES (1, 100, 10, 0, '1500000_1', '4000001_5');
-- Texts of the rows above.
INSERT INTO Text VALUES (100547, '{0} is no longer your {1}, now {2}.');
INSERT INTO Text VALUES (100548, '{0} is now your {1}.');
INSERT INTO Text VALUES (100257, 'Favor cannot fall any lower.'), (130054, 'You met {0}.'),
    (100894, '{0} must be your {1} first.');
INSERT INTO Text VALUES (101017, 'enemy');
INSERT INTO Text VALUES (101018, 'cold acquaintance');
INSERT INTO Text VALUES (101003, 'stranger');
INSERT INTO Text VALUES (101004, 'companion');
INSERT INTO Text VALUES (101005, 'friend');
INSERT INTO Text VALUES (101006, 'good friend');
INSERT INTO Text VALUES (101007, 'close friend');
INSERT INTO Text VALUES (101008, 'confidant');
INSERT INTO Text VALUES (101009, 'soul mate');
INSERT INTO Text VALUES (101010, 'boyfriend/girlfriend');
INSERT INTO Text VALUES (101014, 'husband/wife');
INSERT INTO Text VALUES (101016, 'estranged husband/estranged wife');
INSERT INTO Text VALUES (102001, 'Emily');
INSERT INTO Text VALUES (102002, 'Farmer');
INSERT INTO Text VALUES (102101, 'Hello there.');
INSERT INTO Text VALUES (102102, 'Nice weather today, is it not?');
INSERT INTO Text VALUES (102103, 'I think so too.');
INSERT INTO Text VALUES (102104, 'Maybe later.');
INSERT INTO Text VALUES (102105, 'Yes.');
INSERT INTO Text VALUES (102106, 'No.');
INSERT INTO Text VALUES (102201, '{NpcName} needs {ItemCount} {ItemName}.');
INSERT INTO Text VALUES (91700001, 'Commission');
INSERT INTO Text VALUES (900010, 'Level up! Lv {0}');
INSERT INTO Text VALUES (900011, 'Reputation {0}');
-- GuildRankingManager: the player's workshop level starts at reputation (the first row at 0);
-- order_count is how many orders that level may take a day (0: none).
CREATE TABLE GuildRanking_Level (level INTEGER, reputation INTEGER, order_count INTEGER);
INSERT INTO GuildRanking_Level VALUES (1, 0, 1), (2, 100, 2), (3, 300, 3);
-- GuildRankingManager: the rival workshops (WorkshopType.Competitor), by name (Text id) and
-- reputation.
CREATE TABLE GuildRanking_Workshop (id INTEGER, name INTEGER, reputation INTEGER);
INSERT INTO GuildRanking_Workshop VALUES (1, 0, 50), (2, 0, 200);

-- world
-- DungeonConfCreator: monsters a dungeon spawns (ActorID is the actor template, Faction its side),
-- chests (model prefab, Item_Drop group, PlayAnim above 0 plays the opening), herb drops (Time in
-- seconds, Radius and autoPickDistance in metres).
CREATE TABLE Dungeon_Monster (ID INTEGER, ActorID INTEGER, Faction INTEGER);
INSERT INTO Dungeon_Monster VALUES (1, 4000001, 2);
CREATE TABLE Dungeon_Chest (ID INTEGER, Model_Path TEXT, Drop_Group INTEGER, PlayAnim INTEGER);
INSERT INTO Dungeon_Chest VALUES (1, 'TrialRandomDungeon/Chest', 1, 1);
CREATE TABLE Dungeon_Herbs (ID INTEGER, Time REAL, Radius REAL, Number INTEGER, Drop_Group INTEGER,
    Drop_Model_Path TEXT, autoPickDistance REAL);
INSERT INTO Dungeon_Herbs VALUES (1, 600, 5, 3, 1, 'TrialRandomDungeon/Herb', 1.5);
-- TimeGuardManager: a scene's opening hours, BeginHour up to EndHour (an end before the begin runs
-- over midnight); scenes without a row are open at all hours.
CREATE TABLE Time_Guard (SceneName TEXT, BeginHour INTEGER, EndHour INTEGER);
INSERT INTO Time_Guard VALUES ('food', 9, 18);
-- SpawnModule: plants (Item_Drop group, model, lifetime in days) and animals (Season and Time are
-- bit masks of Season and DayPhaseEnum values).
CREATE TABLE Spawn_Plant (ID INTEGER, ItemId INTEGER, DropModelPath TEXT, Time REAL);
INSERT INTO Spawn_Plant VALUES (1, 1, 'Spawn/Plant', 1.5);
CREATE TABLE Spawn_Animal (ID INTEGER, Season INTEGER, Time INTEGER, Faction INTEGER);
INSERT INTO Spawn_Animal VALUES (4000001, 15, 255, 3);
-- TreesManager (TreeData): per tree prefab its hit points, shakes a day, the Item_Drop group of a
-- shake, and the stump model under Terrain/Tree/Model/ (empty: nothing is left).
CREATE TABLE TreeChop (PrefabName TEXT, Hp REAL, KickCount INTEGER, KickDropId INTEGER, RootPile TEXT);
INSERT INTO TreeChop VALUES ('Tree01', 100, 3, 1, 'Stump01');
-- WeatherConfig: weather fixed for a date (Year -1: every year), Weather a WeatherState value.
CREATE TABLE Weather_Config (Year INTEGER, Month INTEGER, Day INTEGER, Weather INTEGER);
INSERT INTO Weather_Config VALUES (-1, 4, 1, 4);

-- PK_BaseConfCreator, PK_MultiConfCreator, PK_DialogConfCreator (PKContext, PKCharacter): a villager's
-- duel setup by NpcRepository.PK_BaseID; Times and MultiID split on '|' in step; MultiID ',' within a
-- day, ';' between days; dialog ids 0 for none; PK_PlayerDropGold "min-max"; flags 0 or 1.
CREATE TABLE PK_Base (PK_BaseID INTEGER, Times TEXT, MultiID TEXT);
INSERT INTO PK_Base VALUES (1, 'Default', '1');
CREATE TABLE PK_Multi (MultiID INTEGER, Is_NPC INTEGER, LinkID INTEGER, Is_Audience INTEGER, HpPercentage REAL,
    Begin_Dialog INTEGER, Win_Dialog INTEGER, Fail_Dialog INTEGER, Defeated_Dialog INTEGER, Surrender_Dialog INTEGER,
    PK_Drop INTEGER, PK_PlayerDropGold TEXT, Win_Favor INTEGER, Fail_Favor INTEGER, PK_CombatConf TEXT, PK_Surrender INTEGER);
INSERT INTO PK_Multi VALUES (1, 1, 4000001, 0, 1, 1, 0, 0, 0, 0, 0, '10-30', 5, 1, 'PK/CombatArea', 0);
CREATE TABLE PK_Dialog (DialogID INTEGER, Dialog TEXT);
INSERT INTO PK_Dialog VALUES (1, '102101');
-- PKSystemState's question when the player presses Esc in a duel.
INSERT INTO Text VALUES (100429, 'Give up the duel?');
-- OrderDishesDishesData (EngagementsNs.MiraFen, OrderDishedGameDataLoader.GetRandomDishes): Type 0
-- starter, 1 main, 2 dessert, 3 drink; FoodTag a ',' list of Food_Dialog tags.
CREATE TABLE Food_Dishes (ID INTEGER, Type INTEGER, Name_ID INTEGER, Price INTEGER, FoodTag TEXT);
INSERT INTO Food_Dishes VALUES (1, 1, 0, 30, '1');
INSERT INTO Food_Dishes VALUES (2, 1, 0, 25, '2');
INSERT INTO Food_Dishes VALUES (3, 2, 0, 10, '1');

-- story
-- CreationRefData (SceneItemManager, creation sites and boards): finish_type 0 picks the thing up
-- as item_id, 1 publishes it; part_items are the item ids the parts take, split on ','.
CREATE TABLE Creation_Ref (id INTEGER, name INTEGER, line_draft TEXT, blueprint_id INTEGER, blueprint_prefab TEXT,
    prefab_path TEXT, finish_type INTEGER, item_id INTEGER, part_items TEXT);
INSERT INTO Creation_Ref VALUES (100, 0, 'Sprites/Creation/100', 2000001, 'Mission/Blueprint/100', 'Mission/Creation/100', 0, 1500000, '1500000,2000001');
-- SceneItemBookItem: the item each book of a scene is.
CREATE TABLE Book_Item (id INTEGER, item_id INTEGER);
INSERT INTO Book_Item VALUES (1, 2000001);
-- SceneItemBrokenStuff: by the broken thing's id, the items its repair takes (split on ',').
CREATE TABLE Broken_Stuff (id INTEGER, repair_items TEXT);
INSERT INTO Broken_Stuff VALUES (1, '1500000,2000001');

-- ui
-- NewsstandContent: a newspaper article's title and body (Text ids) and its small and large
-- picture; 8001 is the bought ad, 8002 the ad slot for sale.
CREATE TABLE Newsstand_Content (id INTEGER, title INTEGER, body INTEGER, pic TEXT, pic_max TEXT);
INSERT INTO Newsstand_Content VALUES (1, 900020, 900021, 'Newsstand/News1', 'Newsstand/News1_Max'),
    (2, 900022, 900023, 'Newsstand/News2', 'Newsstand/News2_Max'),
    (8001, 900024, 900025, 'Newsstand/Ad', 'Newsstand/Ad_Max'),
    (8002, 900026, 900027, 'Newsstand/Lease', 'Newsstand/Lease_Max');
-- NewsstandTime.GetNewsPaper: an article's month, year (0: every year) and the chance in percent
-- that a month's issue carries it.
CREATE TABLE Newsstand_Time (year INTEGER, month INTEGER, content_id INTEGER, chance INTEGER);
INSERT INTO Newsstand_Time VALUES (0, 1, 1, 100), (0, 1, 2, 50), (2, 1, 2, 100), (0, 2, 2, 100);
INSERT INTO Text VALUES (900020, 'Spring fair opens');
INSERT INTO Text VALUES (900021, 'The square fills with stalls.');
INSERT INTO Text VALUES (900022, 'New bus line');
INSERT INTO Text VALUES (900023, 'The bus now stops at the farm.');
INSERT INTO Text VALUES (900024, 'Your workshop');
INSERT INTO Text VALUES (900025, 'Good work at fair prices.');
INSERT INTO Text VALUES (900026, 'Ad space');
INSERT INTO Text VALUES (900027, 'Rent this space.');
-- NewsstandUICtr: the banner once the ad is bought, and the tip when the gold falls short.
INSERT INTO Text VALUES (101002, 'You already have an ad in the paper.'), (201384, 'Not enough gold!');
-- EmojiMngr (FocusUICtr.ShowEmoji): an emoji's prefab and how many seconds it stays.
CREATE TABLE Emoji (id INTEGER, path TEXT, delay REAL);
INSERT INTO Emoji VALUES (1, 'Emoji/Happy', 2);

-- actorcore
-- ActorMgr (ActorInfo): actor templates; the actor is made from the Resources prefab, its name is a
-- text id, Tags ',' list ("player", "npc", "monster" ...), Attr_ID and Level its Actor_Attr row,
-- Behavior its behaviour tree's Resources path (empty: none), Skills its skill ids ',' list.
-- 1 and 1000 are the player (male, female), 4000001 the first villager, 3000001 a monster.
CREATE TABLE Actor (ID INTEGER, Name_ID INTEGER, Prefab TEXT, Icon TEXT, Tags TEXT, Attr_ID INTEGER, Level INTEGER,
    Behavior TEXT, Skills TEXT);
INSERT INTO Actor VALUES (1, 110001, 'Actor/Player', 'headIcon/Player', 'player', 1, 1, '', '1,2'),
    (1000, 110001, 'Actor/Player', 'headIcon/Player', 'player', 1000, 1, '', '1,2'),
    (4000001, 102001, 'Actor/Npc', 'headIcon/4000001', 'npc', 1, 1, '', '1'),
    (3000001, 110002, 'Actor/Monster', '', 'monster', 1, 2, '', '1');
INSERT INTO Text VALUES (110001, 'Builder'), (110002, 'Slime');
-- VoiceModule: the Audio row that says a line (Voice_ID) in a voice (VoiceLine_ID, an actor's voice).
CREATE TABLE Voice (Voice_ID INTEGER, VoiceLine_ID INTEGER, Audio_ID INTEGER);
INSERT INTO Voice VALUES (1, 0, 2001);
-- TextMgr.GetVoiceTextId: the line (Voice_ID) that reads a text aloud.
CREATE TABLE Text_Voice (Text_ID INTEGER, Voice_ID INTEGER);
INSERT INTO Text_Voice VALUES (102101, 1);
-- CustomActorAppearArchiveModule: the bare units of a body part (AppearPartEnum: 0 head, 1 hair,
-- 2 body, 3 foot) for a sex (Gender: 0 male, 1 female), ',' list of "prefab path:model name".
CREATE TABLE Appear_Unit (Part INTEGER, Gender INTEGER, Units TEXT);
INSERT INTO Appear_Unit VALUES (0, 0, 'Appear/Male:Head01'), (1, 0, 'Appear/Male:Hair01,Appear/Male:Hair02'),
    (2, 0, 'Appear/Male:Body01'), (3, 0, 'Appear/Male:Foot01'),
    (0, 1, 'Appear/Female:Head01'), (1, 1, 'Appear/Female:Hair01,Appear/Female:Hair02'),
    (2, 1, 'Appear/Female:Body01'), (3, 1, 'Appear/Female:Foot01');
-- FactionMgr: the factions each faction attacks (',' list): 0 the player and villagers, 2 monsters
-- and duel rivals, 3 animals, 6 voxel blocks, 10 villagers angry at a carried chicken. A
-- Faction_Rule row (Attack 1 attacks, 0 doesn't) decides for its pair once FactionModifier adds it.
-- 4 is a breakable scene item's (DynamicItemTarget) and a tree's.
CREATE TABLE Faction (ID INTEGER, Attack TEXT);
INSERT INTO Faction VALUES (0, '2,3,4,6'), (2, '0'), (3, ''), (10, '');
CREATE TABLE Faction_Rule (ID INTEGER, Faction INTEGER, Target INTEGER, Attack INTEGER);
INSERT INTO Faction_Rule VALUES (220601, 10, 0, 1), (220701, 0, 10, 1), (220702, 10, 3, 0), (220703, 3, 10, 0);
-- MatEffectMgr: the Effect a hit makes where a material (Attack_Mat) strikes another (Hit_Mat).
CREATE TABLE Mat_Effect (Attack_Mat INTEGER, Hit_Mat INTEGER, Particle INTEGER);
INSERT INTO Mat_Effect VALUES (0, 0, 1000017);
-- act
-- RawConstAttrFactory (Actor.Init/SetAttrRow): an actor template's attributes at a level; 1 and
-- 1000 are the player's templates (male, female).
CREATE TABLE Actor_Attr (id INTEGER, level INTEGER, hp_max REAL, cp_max REAL, vp_max REAL, attack REAL,
    defence REAL, critical REAL, anti_critical REAL);
INSERT INTO Actor_Attr VALUES (1, 1, 100, 100, 100, 10, 2, 0.05, 0), (1, 2, 120, 110, 110, 12, 3, 0.05, 0),
    (1, 3, 140, 120, 120, 14, 4, 0.05, 0), (1000, 1, 100, 100, 100, 10, 2, 0.05, 0),
    (1000, 2, 120, 110, 110, 12, 3, 0.05, 0), (1000, 3, 140, 120, 120, 14, 4, 0.05, 0);
-- ExpLevel: the experience a level needs to reach the next; the last level has no row.
CREATE TABLE Level_Exp (level INTEGER, exp INTEGER);
INSERT INTO Level_Exp VALUES (1, 100), (2, 200);
-- BuffNs.Factory: time in seconds (0: until removed); plus "attrType_value" split on ';' (AttrType
-- numbers) or else status (Status numbers split on ','); rate_type the Actor.EType changed each
-- second by rate_a * max + rate_b (3 none); effect ids split on ','. 1 is the invincibility after
-- a revive.
CREATE TABLE Buff (id INTEGER, icon TEXT, effect TEXT, time REAL, plus TEXT, status TEXT, rate_type INTEGER,
    rate_a REAL, rate_b REAL);
INSERT INTO Buff VALUES (1, 'Buff/Invincible', '', 3, '', '3', 3, 0, 0),
    (2, 'Buff/Regen', '', 10, '', '', 0, 0.01, 0),
    (3, 'Buff/Attack', '', 60, '0_5', '', 3, 0, 0);
-- SkillData (SkillRunner): anim an animator bool or "weapon"; time and hit_time in seconds; damage
-- dmg + attack * attack_factor; range 0 any; breakless 1 a hit doesn't break it; cd seconds; buff
-- put on those hit (0 none); projectile the shot's speed (0: it strikes at once).
CREATE TABLE Skill (id INTEGER, anim TEXT, time REAL, hit_time REAL, dmg REAL, attack_factor REAL, range REAL,
    breakless INTEGER, cd REAL, buff INTEGER, projectile REAL);
INSERT INTO Skill VALUES (1, 'Attack0', 0.6, 0.3, 5, 1, 3, 0, 0, 0, 0),
    (2, 'Attack1', 0.8, 0.4, 8, 1, 3, 0, 0, 0, 0),
    (3, 'Cuttree', 1, 0.5, 10, 1, 3, 1, 0, 0, 0),
    (4, 'Shoot', 0.5, 0.1, 10, 1, 0, 1, 1, 0, 30);

-- minigames
-- MiniGameRewardMgr (slot machine): SlotMachine_Data are the outcomes a fake-manual machine may
-- force, one char per reel ('0'..'9' its stop index, '?' free) drawn with Rate; a reward row's
-- Result matches reels the same way, Reward_1..3 the items for stakes A, B, C ("id_count" by ',').
CREATE TABLE SlotMachine_Data (Index_List TEXT, Rate REAL);
INSERT INTO SlotMachine_Data VALUES ('000', 0.05);
INSERT INTO SlotMachine_Data VALUES ('11?', 0.2);
CREATE TABLE GameRewards_SlotMachine (Type INTEGER, Result TEXT, Reward_1 TEXT, Reward_2 TEXT, Reward_3 TEXT);
INSERT INTO GameRewards_SlotMachine VALUES (1, '000', '1500000_5', '1500000_10', '1500000_50');
INSERT INTO GameRewards_SlotMachine VALUES (2, '111', '1500000_2', '1500000_4', '1500000_20');
INSERT INTO GameRewards_SlotMachine VALUES (3, '11?', '1500000_1', '1500000_2', '1500000_10');
-- TextConst's mini-game lines: gomoku's end and its rule, the teeter game's villager ({0} the
-- radishes), and the quit line of the draw-line and star games once cleared.
INSERT INTO Text VALUES (201388, 'You win!'), (201389, 'You lose.'), (201390, 'A draw.'),
    (201395, 'Play three rounds before you leave.'), (102858, 'You want {0} radishes?'),
    (102859, 'That one is too small; try a bigger one!'), (102860, 'That one is too big to carry; try a smaller one?'),
    (102904, 'Cleared: you may leave at no cost.');

-- home
-- Farm pieces and what they are made of: 8000001 an automata burning fuel, 8000005 one on the
-- power grid, 8000002 a fuel generator, 8000003
-- a planting box (farm piece and nutrient container), 8000004 a box opened from the bag;
-- 6000001 and 6000002 seeds.
INSERT INTO Item VALUES (8000001, 110112, 0, 'Sprites/Item/8000001', '9', 1, '', '', '50_1', 100, 1, 0, 0,
    0, '', 0, 0, 0, 0, '', '', 0, 0, 1, 3, 50, '', '');
INSERT INTO Item VALUES (8000002, 110113, 0, 'Sprites/Item/8000002', '9', 1, '', '', '50_1', 100, 1, 0, 0,
    0, '', 0, 0, 0, 0, '', '', 0, 0, 1, 3, 50, '', '');
INSERT INTO Item VALUES (8000003, 110114, 0, 'Sprites/Item/8000003', '9,13', 1, '', '', '50_1', 100, 1, 0, 0,
    0, '', 0, 0, 0, 0, '', '', 0, 0, 1, 3, 50, '', '');
INSERT INTO Item VALUES (8000005, 110121, 0, 'Sprites/Item/8000005', '9', 1, '', '', '50_1', 100, 1, 0, 0,
    0, '', 0, 0, 0, 0, '', '', 0, 0, 1, 3, 50, '', '');
INSERT INTO Item VALUES (8000004, 110115, 0, 'Sprites/Item/8000004', '11', 10, '', '', '5_1', 10, 1, 1, 0,
    0, '', 0, 0, 0, 0, '', '', 0, 0, 1, 3, 50, '', '');
INSERT INTO Item VALUES (6000001, 110116, 0, 'Sprites/Item/6000001', '7', 99, '', '', '1_1', 2, 1, 1, 0,
    0, '', 0, 0, 0, 0, '', '', 0, 0, 1, 3, 50, '', '');
INSERT INTO Item VALUES (6000002, 110117, 0, 'Sprites/Item/6000002', '7', 99, '', '', '1_1', 2, 1, 1, 0,
    0, '', 0, 0, 0, 0, '', '', 0, 0, 1, 3, 50, '', '');
INSERT INTO Text VALUES (110112, 'Automata'), (110113, 'Generator'), (110114, 'Planting box'), (110115, 'Supply box'),
    (110116, 'Seeds'), (110117, 'Fruit bush seeds');
INSERT INTO Text VALUES (110121, 'Powered automata');
INSERT INTO Farm_Machine VALUES (3, 1, 0, 0, 0, 600, 1, 1);
-- ItemFarmNormalItemCmpt (FarmModule's units): type is the FarmNormalItemType (1 automata,
-- 4 generator, 9 planting box); system_id the unit's row in its own table (Automata id,
-- Farm_Machine id, seed type); model the prefab that shows it.
CREATE TABLE Item_FarmNormal (item_id INTEGER, type INTEGER, system_id INTEGER, model TEXT);
INSERT INTO Item_FarmNormal VALUES (8000001, 1, 1, 'Home/Automata');
INSERT INTO Item_FarmNormal VALUES (8000005, 1, 3, 'Home/Automata');
INSERT INTO Item_FarmNormal VALUES (8000002, 4, 3, 'Home/PowerMachine');
INSERT INTO Item_FarmNormal VALUES (8000003, 9, 0, 'Home/PlantingBox');
-- ItemNutrientContainerCmpt: size is the PlantingBoxSize.
CREATE TABLE Item_NutrientContainer (item_id INTEGER, max_point INTEGER, size INTEGER);
INSERT INTO Item_NutrientContainer VALUES (8000003, 100, 0);
-- ItemSeedCmpt: model paths split on ';', model levels and the four seasons' growth rates on ',';
-- fruit_total_point -1 is no fruit; drops are Item_Drop ids.
CREATE TABLE Item_Seed (item_id INTEGER, plant_name INTEGER, model TEXT, model_level TEXT, total_point REAL,
    growth_rate TEXT, fruit_total_point REAL, fruit_growth_rate TEXT, nutrient_need REAL, perfect_nutrient INTEGER,
    drop_harvest INTEGER, fruit_drop INTEGER, perfect_extra_drop INTEGER, drop_destroy INTEGER);
INSERT INTO Item_Seed VALUES (6000001, 0, 'Plant/Sprout;Plant/Grown', '50,100', 100, '1,1,0.5,0', -1, '', 0.01, 50,
    1, 0, 1, 0);
INSERT INTO Item_Seed VALUES (6000002, 0, 'Plant/Bush', '100', 100, '1,1,1,1', 50, '1,1,1,1', 0.01, 50,
    0, 1, 1, 0);
-- ItemFoodCmpt (Actor.Eat): buffs and cancel_buffs are ',' lists of buff ids.
CREATE TABLE Item_Food (item_id INTEGER, hp_percent REAL, hp REAL, cp_percent REAL, cp REAL, buffs TEXT, cancel_buffs TEXT);
INSERT INTO Item_Food VALUES (1500000, 0, 20, 0, 10, '', '');
-- ItemBoxItemCmpt (the bag's open-box use): the Item_Drop list it gives.
CREATE TABLE Item_Box (item_id INTEGER, drop_list INTEGER);
INSERT INTO Item_Box VALUES (8000004, 1);
-- AutomataMgr (AutoMachineData): plug_type 0 is the workbench; max_fuel above 0 fuel, 0 wind,
-- -1 grid, below -1 hybrid; fuel_id the item burnt (a grid machine without one runs unpowered),
-- minutes_per_fuel the game minutes one gives; season_coef and weather_coef ',' lists by Season
-- and WeatherState.
CREATE TABLE Automata (id INTEGER, plug_type INTEGER, level INTEGER, name INTEGER, fuel_id INTEGER, max_fuel INTEGER,
    minutes_per_fuel INTEGER, time_scale REAL, item_max_count INTEGER, list_max INTEGER, working_fx INTEGER,
    start_audio INTEGER, working_audio INTEGER, end_audio INTEGER, finish_fx INTEGER, buff_temp_coef REAL,
    season_coef TEXT, weather_coef TEXT, tab_icon TEXT);
INSERT INTO Automata VALUES (1, 1, 0, 0, 2000001, 10, 30, 1, 10, 3, 0, 0, 0, 0, 0, 1, '1,1,1,1', '1,1,1,1,1',
    'Sprites/Tab/Automata');
INSERT INTO Automata VALUES (2, 0, 0, 0, 0, 0, 1, 1, 10, 1, 0, 0, 0, 0, 0, 1, '1,1,1,1', '1,1,1,1,1',
    'Sprites/Tab/Workbench');
INSERT INTO Automata VALUES (3, 2, 0, 0, 2000001, -1, 1, 1, 10, 3, 0, 0, 0, 0, 0, 1, '1,1,1,1', '1,1,1,1,1',
    'Sprites/Tab/Automata');
-- The machine menu (AutomataMachineMenuCtr, SynthesisUICtr): the tabs (the mission tab, a machine's
-- goods, the workbench's EnumCompound tabs), the workbench's level ({0}) and guide, the prompts,
-- the fuel ({0} the fuel's name) and the finished craft; TextConst's crafting words.
INSERT INTO Text VALUES (9, 'Mission items'), (100018, 'Products'), (100118, 'Equipment'), (100480, 'Parts'),
    (100069, 'Furniture'), (100328, 'Other'), (100081, 'Make'), (100184, 'Take'), (100288, 'Level {0}'),
    (100289, 'Upgrade cost'), (100290, 'Blueprint'), (100511, 'Choose what to make.'), (100401, 'How many to make?'),
    (100402, 'Not enough materials.'), (100403, 'Needs a workbench'), (100496, 'Cancel this job?'), (100499, 'Refill'),
    (100500, 'The work list is full.'), (100906, 'Not enough {0}.'), (201377, 'Out of fuel: the machine cannot start.'),
    (201378, 'A machine is done: collect what it made.'), (201379, 'How much fuel to put in?'), (100157, 'Crafted!'),
    (100158, 'Crafting failed.'), (201380, 'You got:'), (201381, 'You already have it.'), (100386, 'Buy this machine?'),
    (201383, '{0} gold needed'), (100569, 'Choose how many');


-- StoreManagerV40 (StoreData): products are Store_Product ids and recycle the recycle tags of the
-- goods it buys, split on ','; recycle_max goods bought a day; money its money each day; dialogs
-- are Text ids.
CREATE TABLE Store (id INTEGER, name INTEGER, npc_head TEXT, products TEXT, recycle TEXT, recycle_max INTEGER,
    money INTEGER, dialog_default INTEGER, dialog_buy INTEGER, dialog_sold_out INTEGER, dialog_sell INTEGER,
    dialog_full INTEGER, dialog_dislike INTEGER);
INSERT INTO Store VALUES (1, 0, 'headIcon/Store1', '1,2', '1,2', 5, 500, 0, 0, 0, 0, 0, 0);
-- StoreProductData: exchange is "price_count", the price in currency (an item id, 0 money) of
-- count of the item; stock how many the store has each day.
CREATE TABLE Store_Product (id INTEGER, item_id INTEGER, currency INTEGER, exchange TEXT, stock INTEGER);
INSERT INTO Store_Product VALUES (1, 1500000, 0, '20_1', 10);
INSERT INTO Store_Product VALUES (2, 2000001, 1500000, '2_1', 5);
-- The store screen (Store_Npc_UI): buy, the price index ({0} a percent), what cannot be sold, and
-- the shopkeeper's refusals ({0} the fewest he buys at once).
INSERT INTO Text VALUES (100352, 'Buy'), (250011, 'Prices {0}'), (100538, 'This cannot be sold.'),
    (260081, 'I buy these only {0} at a time.'), (260082, 'I cannot afford any more of these.');
INSERT INTO Place_Item VALUES ('Stone01', 1, 5, 100, 1, 0, 0, 0, 'Boom01', 0, 0, 0, 0, 0);


-- EGData (dates): a villager's Date_Group rows, each open from Favor_Min, Lover 1 for the lovers'
-- dates and 0 for going out to play; Projects the places (',' list of Date_Project ids), Events
-- "eventId_rate" pairs (',' list; rate -1..1, the group's liking). Event ids are EGType values.
CREATE TABLE Date_Group (Group_ID INTEGER, Favor_Min INTEGER, Lover INTEGER, Projects TEXT, Events TEXT);
INSERT INTO Date_Group VALUES (1, 0, 0, '1', '0_0.5,3_1');
INSERT INTO Date_Group VALUES (1, 300, 1, '2', '1_1,14_-0.5');
CREATE TABLE Date_Project (ID INTEGER, Name_ID INTEGER, Place TEXT);
INSERT INTO Date_Project VALUES (1, 300115, 'WishingTree');
INSERT INTO Date_Project VALUES (2, 300116, 'Restaurant');
CREATE TABLE Date_Event (ID INTEGER, Place TEXT);
INSERT INTO Date_Event VALUES (0, 'WishingTree');
INSERT INTO Date_Event VALUES (1, 'Square');
INSERT INTO Date_Event VALUES (3, 'Restaurant');
INSERT INTO Date_Event VALUES (14, 'Hill');
-- EGConst: the dates' tips ({0} the villager, {1} the kind of meeting) and the places' names.
INSERT INTO Text VALUES (300100, '{0} waits for your {1}.');
INSERT INTO Text VALUES (300101, '{0} enjoyed the {1}, even cut short.');
INSERT INTO Text VALUES (300102, '{0} is sad you gave up the {1}.');
INSERT INTO Text VALUES (300103, 'You missed the appointment.');
INSERT INTO Text VALUES (300104, '{0} is tired, but happy with the {1}.');
INSERT INTO Text VALUES (300105, '{0} is tired of the {1}.');
INSERT INTO Text VALUES (300106, '{0} is upset and leaves the {1}.');
INSERT INTO Text VALUES (300107, '{0} has something to do; the {1} ends.');
INSERT INTO Text VALUES (300108, '{0} is jealous and leaves the {1}.');
INSERT INTO Text VALUES (300109, 'The {1} with {0} was lovely; time to go home.');
INSERT INTO Text VALUES (300110, 'The {1} with {0} is over.');
INSERT INTO Text VALUES (300111, 'The {1} with {0} is off.');
INSERT INTO Text VALUES (300112, 'The festival begins; the {1} with {0} is off.');
INSERT INTO Text VALUES (300113, 'date');
INSERT INTO Text VALUES (300114, 'outing');
INSERT INTO Text VALUES (300115, 'Wishing tree');
INSERT INTO Text VALUES (300116, 'Restaurant');
-- NotebookManager (the blueprint notebook): a creation's pictures (Blueprint, Pic_List a ',' list)
-- and how many pages each picture spans (Blueprint_Pic, 1 or 2).
CREATE TABLE Blueprint (ID INTEGER, Pic_List TEXT);
INSERT INTO Blueprint VALUES (100, '1,2');
INSERT INTO Blueprint VALUES (101, '3');
CREATE TABLE Blueprint_Pic (ID INTEGER, Page_Count INTEGER);
INSERT INTO Blueprint_Pic VALUES (1, 1);
INSERT INTO Blueprint_Pic VALUES (2, 2);
INSERT INTO Blueprint_Pic VALUES (3, 2);

-- player
-- PlayerOperateModule: by OperateType (0 Attack, 1 VoxelDrill, 5 ChopTree, 7 Quarrying,
-- 11 Compound, 16 PK, 18 CatchCow), the stamina one operation costs and the experience it gives.
CREATE TABLE Player_Operate (Type INTEGER, Stamina REAL, Exp INTEGER);
INSERT INTO Player_Operate VALUES (0, 1, 1), (1, 2, 2), (5, 2, 2), (7, 2, 2), (11, 5, 5), (16, 10, 0), (18, 10, 0);
INSERT INTO Text VALUES (201385, 'Not enough stamina.');
-- PlayerAbilityModule (AbilityData): each ability's tree, group and place in it, its point
-- limit, icon, name and description (Text ids) and its feature modifiers (split on ';').
CREATE TABLE Player_Ability (Branch INTEGER, Class INTEGER, Number INTEGER, Upper_Limit INTEGER, Icon TEXT,
    Name INTEGER, Description INTEGER, Para_List TEXT);
INSERT INTO Player_Ability VALUES (0, 0, 0, 5, 'Ability/Hp', 901001, 901002, 'HpMax_(+)10'),
    (0, 0, 1, 5, 'Ability/Attack', 901003, 901004, 'Attack_(+)2'),
    (0, 1, 0, 1, 'Ability/Vp', 901005, 901006, 'VpMax_(+)20');
INSERT INTO Text VALUES (901001, 'Sturdy'), (901002, 'More health.'), (901003, 'Strong'), (901004, 'Harder hits.'),
    (901005, 'Tireless'), (901006, 'More stamina.');
-- HomeUpgradeMgr: by the house's level, the point (a PMPoint's name) where the player wakes up
-- and the one a spouse goes back to.
CREATE TABLE Home_Upgrade (Level INTEGER, WakeUp_Point TEXT, Npc_Point TEXT);
INSERT INTO Home_Upgrade VALUES (0, 'PlayerWakeUp0', 'SpouseHome0'), (1, 'PlayerWakeUp1', 'SpouseHome1');
-- PMInfoMgr: the scenes' named points, position and facing (Euler angles) as "x,y,z".
CREATE TABLE PM_Point (Name TEXT, Scene TEXT, Pos TEXT, Rot TEXT);
INSERT INTO PM_Point VALUES ('PlayerWakeUp0', 'PlayerHome', '2,0,3', '0,180,0'),
    ('PlayerWakeUp1', 'PlayerHome', '4,0,3', '0,180,0'), ('SpouseHome0', 'PlayerHome', '1,0,1', '0,0,0'),
    ('SpouseHome1', 'PlayerHome', '3,0,1', '0,0,0');
-- ItemEquipmentCmpt.CreateAttrModifier: what an equipment adds to its wearer's attributes,
-- "AttrType_value" entries split on ','.
CREATE TABLE Item_Equipment (item_id INTEGER, attrs TEXT);
INSERT INTO Item_Equipment VALUES (1004001, 'Attack_5'), (1007001, 'Attack_3');
-- ItemCommon.InteractFilterTags: the tags (',' list) of the interaction targets an item is used
-- on while held; none for the items above.
ALTER TABLE Item ADD COLUMN interact_tags TEXT DEFAULT '';
-- uistate
-- GreenBarModule.HasDirtyWord (the character creator's name check): the words a name may not
-- hold, matched whatever their case.
CREATE TABLE GreenBar (word TEXT);
INSERT INTO GreenBar VALUES ('damn'), ('idiot');
-- uiscreens
-- ItemCommon.Level (PackageManager.CheckLevel): the player's level an item asks before it is used
-- or worn; 0 none.
ALTER TABLE Item ADD COLUMN level INTEGER DEFAULT 0;
-- PackageManager's refusals: {0} the level asked.
INSERT INTO Text VALUES (100161, 'You need level {0} for this.'), (100162, 'This is not made for you.');
-- Pieces to wear: a helmet from level 5, made for both bodies; a dress made for a woman's only.
INSERT INTO Item (id, name, desc, icon, type, stack, tags, gift_tags, sell_price, buy_price, can_sell, can_discard,
    recycle_tag, is_gift, gift_model, energy, both_hands, always_on_hand, intend, skills, mount, equip_type, durability,
    rate, dig_grid, dig_intensity, equip_man, equip_woman, level)
    VALUES (1100001, 110124, 0, 'Sprites/Item/1100001', '0', 1, '', '', '30_1', 60, 1, 1, 0, 0, '', 0, 0, 0, 0, '', '', 1, 50,
    1, 3, 50, 'Equip/Helmet01', 'Equip/Helmet01W', 5),
    (1100002, 110125, 0, 'Sprites/Item/1100002', '0', 1, '', '', '30_1', 60, 1, 1, 0, 0, '', 0, 0, 0, 0, '', '', 2, 50,
    1, 3, 50, '', 'Equip/Dress01', 0);
INSERT INTO Item_Equipment VALUES (1100001, 'Defence_2'), (1100002, 'Defence_1');
INSERT INTO Text VALUES (110124, 'Helmet'), (110125, 'Dress');
-- console
-- OtherConfig: the one row of loose numbers: days a cut tree stays a stump before it may grow
-- back, the seesaw jump's time scale, and the gold a newspaper ad costs.
CREATE TABLE Other_Config (TreeFreshDate INTEGER, JumpTimeScale REAL, AdvertisementCostGold INTEGER);
INSERT INTO Other_Config VALUES (3, 1, 500);
-- socialjobs
-- NpcInstanceModule.CreateInitNpc: where a new game puts each villager.
INSERT INTO Npc_resource_table VALUES (4000001, 'Main', '6,0,6', '0,180,0');
-- The choices of a villager's talk menu (ConversationManager.GetChoices).
INSERT INTO Text VALUES (6, 'Chat'), (7, 'Give a gift'), (10, 'Leave'), (102040, 'Go out together'),
    (102041, 'Set off'), (102042, 'Call it off'), (8, 'Date'), (11, 'Spar'), (52, 'Collect'), (100354, 'Shop'),
    (100376, 'Ask on a date'), (102034, 'End the date'), (102043, 'Confess'), (102091, 'Propose'), (103021, 'Break up'),
    (201386, 'Upgrade'), (201387, 'Gomoku'), (102098, 'Rock, paper, scissors'), (100808, 'Snowball fight!'),
    (91201385, 'Reset abilities');
-- Player.BreakUp's question ({0} the villager).
INSERT INTO Text VALUES (103020, 'Break up with {0}?');
-- world
-- HoldMgr: a chicken the player can carry (Actor 3100001) and a villager who minds his chickens
-- (tag ChikenMaster: he turns on a player carrying one).
INSERT INTO Actor VALUES (3100001, 110003, 'Actor/Monster', '', 'animal,chicken', 1, 1, '', ''),
    (4000002, 102001, 'Actor/Npc', 'headIcon/4000001', 'npc,ChikenMaster', 1, 1, '', '1');
INSERT INTO Text VALUES (110003, 'Chicken');
-- PutDownInteraction's refusal of a creature that is not a hen; TreesManager's tip when a tree has
-- been shaken its times today.
INSERT INTO Text VALUES (100522, 'Only hens go in the henhouse.'), (100521, 'Nothing more falls from this tree today.');
-- HoldMgr's tooltip while the player carries something; the tips at a tree or stone that cannot be
-- cut (TextConst, DynamicItemTarget.CanNotCurTipsId); a creation part's prompts (SceneItemConstants)
-- and the look prompt (TextConst.Check).
INSERT INTO Text VALUES (100300, 'Put down'), (100297, 'This tree cannot be cut.'), (100298, 'This stone cannot be mined.'),
    (100278, 'Place'), (100279, 'Take back'), (100296, 'Replace'), (100283, 'Look');
-- A finished creation site's hint when its thing is picked up (SceneItemCreation's Pickup finish).
INSERT INTO Text VALUES (100284, 'Pick up');
-- The map (WholeMapViewer): the names of its icons, and the question at the voxel dungeon's way out.
INSERT INTO Text VALUES (100066, 'Company'), (100151, 'Tavern'), (100152, 'Bus stop'),
    (100488, 'Go back to the entrance?');
-- SceneItemCreatorMark: the bus stop kit a bus stop is built from (SceneItemConstants.BusStop_ItemId),
-- and the tip when the player has none.
INSERT INTO Item (id, name, desc, icon, type, stack, tags, gift_tags, sell_price, buy_price, can_sell, can_discard,
    recycle_tag, is_gift, gift_model, energy, both_hands, always_on_hand, intend, skills, mount, equip_type, durability,
    rate, dig_grid, dig_intensity, equip_man, equip_woman)
    VALUES (2050001, 110126, 0, 'Sprites/Item/2050001', '1', 10, '', '', '50_1', 100, 1, 1, 0, 0, '', 0, 0, 0, 0, '', '', 0, 0,
    1, 3, 50, '', '');
INSERT INTO Text VALUES (100159, 'Not enough materials.');
INSERT INTO Text VALUES (110126, 'Bus stop');
-- screens
-- A storage chest's item (StorageUnit.ItemNameId, the storage screen's title) and boots made for
-- both bodies from level 0 (the bag page's wearing).
INSERT INTO Item (id, name, desc, icon, type, stack, tags, gift_tags, sell_price, buy_price, can_sell, can_discard,
    recycle_tag, is_gift, gift_model, energy, both_hands, always_on_hand, intend, skills, mount, equip_type, durability,
    rate, dig_grid, dig_intensity, equip_man, equip_woman, level)
    VALUES (8000010, 900040, 0, 'Sprites/Item/8000010', '6', 1, '', '', '50_1', 100, 1, 0, 0, 0, '', 0, 0, 0, 0, '', '',
    0, 0, 1, 3, 50, '', '', 0),
    (1100003, 900041, 0, 'Sprites/Item/1100003', '0', 1, '', '', '30_1', 60, 1, 1, 0, 0, '', 0, 0, 0, 0, '', '', 3, 50,
    1, 3, 50, 'Appear/Male:Foot01', 'Appear/Female:Foot01', 0);
INSERT INTO Item_Equipment VALUES (1100003, 'Defence_1');
INSERT INTO Text VALUES (900040, 'Wooden chest'), (900041, 'Boots');
-- The bag and storage pages (PackageUIBase, PackageUICtr, StoreageUICtr, ItemBag): a locked slot and
-- its row's unlock question (100140, 100141 and 100315 read on, {0} the gold), sell, the refusals,
-- a design book learned or known, the bag's overflow, the gains of a meal, the exchange's refusals.
INSERT INTO Text VALUES (100312, 'Locked slot'), (100313, 'Unlock'), (100140, 'Unlock a row of slots? '),
    (100141, 'Price: '), (100315, '{0} gold'), (100316, 'Sell'), (100129, 'Not enough gold.'),
    (100539, 'This cannot be thrown away.'), (201382, 'Learned!'), (100160, 'You already know this.'),
    (100536, 'The bag is full: the item falls to the ground.'), (100307, 'Health'), (100308, 'Stamina '),
    (100971, 'They do not want this.'), (101080, 'Too few to trade.');
-- The calendar page: the chosen day's date ({0} year, {1} month, {2} day), the seasons, a villager's
-- birthday ({0} the name).
INSERT INTO Text VALUES (100337, 'Year {0}, month {1}, day {2}'), (100339, 'Spring'), (100340, 'Summer'),
    (100341, 'Autumn'), (100342, 'Winter'), (100375, '{0}''s birthday');
-- The festivals' names (Resources/FestivalAsset.asset, in FestivalEnum order).
INSERT INTO Text VALUES (900042, 'Day of the Bright Sun'), (900043, 'Day of Memories'), (900044, 'Harvest Festival'),
    (900045, 'Winter Solstice');
-- SpawnBox_Animal: chickens roam in spring, mornings and afternoons, as animals (faction 3).
INSERT INTO Spawn_Animal VALUES (3100001, 1, 3, 3);
-- misc
-- FavorManager's cues for a favor change (48 a rise, 49 a big rise, 51 a fall; AudioIndex).
INSERT INTO Audio VALUES (48, 'Audio/UI/FavorUp', 'UI'), (49, 'Audio/UI/RelationshipUp', 'UI'),
    (51, 'Audio/UI/RelationshipDown', 'UI');
-- SceneItemCreation: a creation that is published when finished (finish_type 1), and the question
-- it asks then (segment 365, answered in choice dialog 557: 0 publishes, 1 starts over). Its site is
-- 100's: the finish kind is the row's, not the prefab's.
INSERT INTO Creation_Ref VALUES (101, 0, 'Sprites/Creation/101', 2000001, 'Mission/Blueprint/101', 'Mission/Creation/100', 1, 1500000, '1500000,2000001');
INSERT INTO Conv_Base VALUES (107, 0, 100600, '', ''), (108, 1, 100601, '', ''), (109, 1, 100602, '', '');
INSERT INTO Conv_Segment VALUES (365, -2, -2, '107&108&109');
INSERT INTO Text VALUES (100600, 'Publish the finished work?'), (100601, 'Publish'), (100602, 'Start over');

-- uistate
-- A door's code pad (PasswordUI): its prompt and the wrong-code line.
INSERT INTO Text VALUES (103015, 'Enter the code.'), (103016, 'Wrong code.');
-- The character creator's page titles (Prefabs/PlayerEditUI).
INSERT INTO Text VALUES (100530, 'Hair'), (100531, 'Face');
-- The character creator's (CustomActorUI) refusals of a name and its questions on leaving and reset.
INSERT INTO Text VALUES (100501, 'That name is not allowed.'), (100901, 'There are too many characters.'),
    (100515, 'Leave and go back to the title?'), (100802, 'Reset the look?');
-- missions
-- The research institute (BlueprintResearchManager): its scientist (villager 4000094, who may
-- research: Interact talk | 0x100, in the institute's scene, science), the disc research is paid in (2060001) and the
-- item ten discs trade for (2060003), a choice of 3 discs for creation 100 (count 0: nothing need
-- be learned first), which advances 0.4 a day and sends letters 3 (started, {0} days) and 7 (the
-- blueprint); the talk menu's Research, and the institute's lines (88 the offer, 89 a choice of
-- {0} discs, 94 leave, 91 under way, 98 too few discs, 99 begun, 100 done).
INSERT INTO NpcRepository VALUES (4000094, 4000094, 102003, 102002, 0, 1, 0, 0, 0, 1, 0, 100, 1, 1, 1, 1,
    '08:00:00-10:00:00', 1, 1, 1, '', '', 257, '2/10', '', '');
INSERT INTO Actor VALUES (4000094, 102003, 'Actor/Npc', 'headIcon/4000001', 'npc', 1, 1, '', '1');
INSERT INTO Npc_resource_table VALUES (4000094, 'science', '10,0,6', '0,180,0');
INSERT INTO Item (id, name, desc, icon, type, stack, tags, gift_tags, sell_price, buy_price, can_sell, can_discard,
    recycle_tag, is_gift, gift_model, energy, both_hands, always_on_hand, intend, skills, mount, equip_type, durability,
    rate, dig_grid, dig_intensity, equip_man, equip_woman, level)
    VALUES (2060001, 900600, 0, 'Sprites/Item/2060001', '4', 99, '', '', '10_1', 20, 1, 1, 0, 0, '', 0, 0, 0, 0, '', '',
    0, 0, 1, 3, 50, '', '', 0),
    (2060003, 900601, 0, 'Sprites/Item/2060003', '4', 99, '', '', '10_1', 20, 1, 1, 0, 0, '', 0, 0, 0, 0, '', '',
    0, 0, 1, 3, 50, '', '', 0);
INSERT INTO research_choice VALUES (2, 3, '100_0');
INSERT INTO research_list VALUES (100, '0.4', '0', '1500000_1', 3, 7);
INSERT INTO Conv_Base VALUES (88, 0, 900602, '', ''), (89, 1, 900603, '', ''), (94, 1, 900604, '', ''),
    (91, 0, 900605, '', ''), (98, 0, 900606, '', ''), (99, 0, 900607, '', ''), (100, 0, 900608, '', '');
INSERT INTO Text VALUES (13, 'Research'), (102003, 'Professor'), (900600, 'Data disc'), (900601, 'Research kit'),
    (900602, 'What shall we study?'), (900603, '{0} discs'), (900604, 'Not now'), (900605, 'The research is under way.'),
    (900606, 'You have too few discs.'), (900607, 'Then we begin.'), (900608, 'It is done: read your letter.');
-- MissionManager: the refusals of an order, and the tip when a mission is nearly due ({0} its name).
INSERT INTO Text VALUES (100270, 'You cannot take more guild orders.'), (100271, 'No more guild orders today.'),
    (100540, 'Register a workshop before taking guild orders.'), (100593, 'You cannot take this order yet.'),
    (100563, '{0} is nearly due.');
-- home
-- A heater on the power grid (Farm_Machine 2, FarmNormalItemType 5) and a drying machine burning
-- fuel (Farm_Machine 3, type 7); the prompts at a machine: start, stop, put in or take out.
INSERT INTO Item (id, name, desc, icon, type, stack, tags, gift_tags, sell_price, buy_price, can_sell, can_discard,
    recycle_tag, is_gift, gift_model, energy, both_hands, always_on_hand, intend, skills, mount, equip_type, durability,
    rate, dig_grid, dig_intensity, equip_man, equip_woman)
    VALUES (8000006, 110122, 0, 'Sprites/Item/8000006', '9', 1, '', '', '50_1', 100, 1, 0, 0, 0, '', 0, 0, 0, 0, '', '', 0, 0,
    1, 3, 50, '', ''),
    (8000007, 110123, 0, 'Sprites/Item/8000007', '9', 1, '', '', '50_1', 100, 1, 0, 0, 0, '', 0, 0, 0, 0, '', '', 0, 0,
    1, 3, 50, '', '');
INSERT INTO Item_FarmNormal VALUES (8000006, 5, 2, 'Home/Heater'), (8000007, 7, 3, 'Home/DryingMachine');
INSERT INTO Text VALUES (110122, 'Heater'), (110123, 'Drying machine');
INSERT INTO Text VALUES (100796, 'Start'), (100797, 'Stop'), (100799, 'Dry');
-- A generator's prompts (TextConst, PowerMachineCtr): on, off, powered, full, not a fuel; the cooker's.
INSERT INTO Text VALUES (100793, 'Turn on'), (100794, 'Turn off'), (100795, 'Powered'),
    (100837, 'The machine is full of fuel.'), (100838, 'This cannot be burnt as fuel.'), (100798, 'Take the food'),
    (100967, 'Too many ingredients.');
-- A big fish (100 hp, eight days unfed, breeds every 30 days) beside fish 3 (10 hp, seven days).
INSERT INTO Fish_Att VALUES (4, 100, 8, 30, '', '1,1');
-- The console's packs (CCC_Cmd: AddToolItem, AddFarmItemPack, AddFishingItem, AddCompoundBook), the
-- confession item (Player.Confession), the level-up sound (Actor), the texts the newsstand, the gift
-- and the calendar show, and the date's lines.
INSERT INTO Item (id, name, desc, icon, type, stack, tags, gift_tags, sell_price, buy_price, can_sell, can_discard,
    recycle_tag, is_gift, gift_model, energy, both_hands, always_on_hand, intend, skills, mount, equip_type, durability,
    rate, dig_grid, dig_intensity, equip_man, equip_woman)
    VALUES (1000001, 110101, 0, 'Sprites/Item/1000001', '0', 1, '', '', '50_1', 100, 1, 0, 0, 0, '', 0, 0, 0, 0, '', '', 0,
    0, 1, 3, 50, '', ''),
    (1000005, 110102, 0, 'Sprites/Item/1000005', '0', 1, '', '', '50_1', 100, 1, 0, 0, 0, '', 0, 0, 0, 0, '', '', 0, 0,
    1, 3, 50, '', ''),
    (1000007, 110103, 0, 'Sprites/Item/1000007', '0', 1, '', '', '50_1', 100, 1, 0, 0, 0, '', 0, 0, 0, 0, '', '', 0, 0,
    1, 3, 50, '', ''),
    (1001001, 110104, 0, 'Sprites/Item/1001001', '0', 1, '', '', '50_1', 100, 1, 0, 0, 0, '', 0, 0, 0, 0, '', '', 0, 0,
    1, 3, 50, '', ''),
    (1005001, 110105, 0, 'Sprites/Item/1005001', '0', 1, '', '', '50_1', 100, 1, 0, 0, 0, '', 0, 0, 0, 0, '', '', 0, 0,
    1, 3, 50, '', ''),
    (1005002, 110106, 0, 'Sprites/Item/1005002', '0', 1, '', '', '50_1', 100, 1, 0, 0, 0, '', 0, 0, 0, 0, '', '', 0, 0,
    1, 3, 50, '', ''),
    (2030001, 110107, 0, 'Sprites/Item/2030001', '1', 999, '', '', '1_1', 1, 1, 1, 0, 0, '', 0, 0, 0, 0, '', '', 0, 0,
    1, 3, 50, '', ''),
    (5000110, 110108, 0, 'Sprites/Item/5000110', '4', 1, '', '', '10_1', 20, 1, 1, 0, 0, '', 0, 0, 0, 0, '', '', 0, 0,
    1, 3, 50, '', ''),
    (5000113, 110108, 0, 'Sprites/Item/5000113', '4', 1, '', '', '10_1', 20, 1, 1, 0, 0, '', 0, 0, 0, 0, '', '', 0, 0,
    1, 3, 50, '', ''),
    (5000135, 110108, 0, 'Sprites/Item/5000135', '4', 1, '', '', '10_1', 20, 1, 1, 0, 0, '', 0, 0, 0, 0, '', '', 0, 0,
    1, 3, 50, '', ''),
    (5000137, 110108, 0, 'Sprites/Item/5000137', '4', 1, '', '', '10_1', 20, 1, 1, 0, 0, '', 0, 0, 0, 0, '', '', 0, 0,
    1, 3, 50, '', ''),
    (5000138, 110108, 0, 'Sprites/Item/5000138', '4', 1, '', '', '10_1', 20, 1, 1, 0, 0, '', 0, 0, 0, 0, '', '', 0, 0,
    1, 3, 50, '', ''),
    (7000016, 110109, 0, 'Sprites/Item/7000016', '5', 1, '', '', '100_1', 500, 1, 1, 0, 0, '', 0, 0, 0, 0, '', '', 0, 0,
    1, 3, 50, '', '');
-- The proposal's ring (MGMgr.Propose_ItemID).
INSERT INTO Item (id, name, desc, icon, type, stack, tags, gift_tags, sell_price, buy_price, can_sell, can_discard,
    recycle_tag, is_gift, gift_model, energy, both_hands, always_on_hand, intend, skills, mount, equip_type, durability,
    rate, dig_grid, dig_intensity, equip_man, equip_woman)
    VALUES (7000017, 110127, 0, 'Sprites/Item/7000017', '5', 1, '', '', '200_1', 1000, 1, 1, 0, 0, '', 0, 0, 0, 0, '', '',
    0, 0, 1, 3, 50, '', '');
INSERT INTO Text VALUES (110127, 'Wedding ring');
INSERT INTO Audio VALUES (5, 'Audio/UI/LevelUp', 'UI');
INSERT INTO Text VALUES (110100, 'Apple'), (110101, 'Hoe'), (110102, 'Watering can'), (110103, 'Sickle'), (110104, 'Sword'),
    (110105, 'Fishing rod'), (110106, 'Fine fishing rod'), (110107, 'Bait'), (110108, 'Design book'), (110109, 'Ring'),
    (101001, 'Buy an ad in the newspaper for {0} gold?'), (101065, 'Name your home before buying an ad.'),
    (91100009, 'They will not take this.'), (102090, 'Date with {0}'),
    (102111, 'Shall we go?'), (102112, 'You did not come.'), (102113, 'That was lovely.'), (102114, 'I am not happy.'),
    (102115, 'Who was that?');
-- home
-- The storage chest (8000010) is a farm piece too: a plain piece (FarmNormalItemType 0) becomes a
-- chest of system_id slots. A nutrient (type 12) that pours its energy into a planting box; the
-- prompts at a chest, a box, a bed and the workshop's bench. The generator's row has the working
-- effect its object shows (PowerMachineCtr).
UPDATE Item SET type = '6,9' WHERE id = 8000010;
UPDATE Farm_Machine SET Effect_Working = 1000017 WHERE ID = 3;
INSERT INTO Item_FarmNormal VALUES (8000010, 0, 16, 'Home/Storage');
INSERT INTO Item (id, name, desc, icon, type, stack, tags, gift_tags, sell_price, buy_price, can_sell, can_discard,
    recycle_tag, is_gift, gift_model, energy, both_hands, always_on_hand, intend, skills, mount, equip_type, durability,
    rate, dig_grid, dig_intensity, equip_man, equip_woman)
    VALUES (6100001, 901605, 0, 'Sprites/Item/6100001', '12', 99, '', '', '1_1', 2, 1, 1, 0, 0, '', 50, 0, 0, 0, '', '',
    0, 0, 1, 3, 50, '', '');
INSERT INTO Text VALUES (901600, 'Open'), (901601, 'Plant'), (901602, 'Harvest'), (901603, 'Sleep'), (901604, 'Craft'),
    (901605, 'Nutrient');
-- villagers
-- The professor's everyday free talk (Free_Talk type 1: social).
INSERT INTO Free_Talk VALUES (4000094, 1, '', '4094');
INSERT INTO Conv_Base VALUES (4094, 0, 409401, '', '');
INSERT INTO Text VALUES (409401, 'Science waits for no one.');
-- The professor's jealous talk (Free_Talk type 3), said while he is jealous of the player.
INSERT INTO Free_Talk VALUES (4000094, 3, '', '4095');
INSERT INTO Conv_Base VALUES (4095, 0, 409501, '', '');
INSERT INTO Text VALUES (409501, 'So you were out with someone else.');
-- A gift letter's items (MailItemBase: "id_count" pairs split on ','): letter 4 brings an axe and
-- two of item 1500000.
ALTER TABLE Mail ADD COLUMN items TEXT DEFAULT '';
UPDATE Mail SET items = '1004001_1,1500000_2' WHERE id = 4;
-- story
-- Mission 1100329 (Script/1100329.xml): its name and description, the professor's line that
-- offers it (Conv_Base 110) and its goal, a data disc.
INSERT INTO Mission_Talk VALUES (1100329, '110', '');
INSERT INTO Conv_Base VALUES (110, 0, 900652, '', '');
INSERT INTO Text VALUES (900650, 'The institute'), (900651, 'The professor needs a data disc to open his institute.'),
    (900652, 'Bring me a data disc and my institute opens.'), (900653, 'Find a data disc');
