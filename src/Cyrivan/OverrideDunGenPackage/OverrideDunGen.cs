/*
 * Builds a dungeon from room prefabs by chaining copies door to door: a begin room at the root
 * position, then a main path of middle rooms, then an end room, then branches grown from rooms
 * that still have a free exit door. Generate drives the run. GenerateNextRoom picks a candidate
 * and clones it in four rotations. MatchNextRoom and TryMatchDoor then test exit/enter door
 * pairings until one fits, and PlaceRoom links the two doors. Added limit rules must approve a
 * candidate before it is tried, and each step is reported as a string message to the registered
 * callbackers. The room and door lists stay filled after a run and are cleared at the start of the
 * next Generate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LinqTools;
using Fenbemex.ExMethod.Collection;

namespace Cyrivan.OverrideDunGenPackage
{
    public class OverrideDunGen
    {
        /// <summary>
        /// Input for one Generate call. DungeonLength counts the begin and end rooms, so a length
        /// of 5 yields 3 middle rooms. BranchCount is the number of branch attempts, and
        /// BranchLentgh is the most rooms any one branch can get.
        /// </summary>
        public struct GenerateInfo
        {
            /// <summary>
            /// When Seed equals this value, Generate seeds from the current clock millisecond
            /// instead, so that layout cannot be reproduced.
            /// </summary>
            public const int INVALID_SEED = -1;
            public OverrideDunGen_Room  BeginRoom;
            public OverrideDunGen_Room  EndRoom;
            public OverrideDunGen_Room[] MiddleRooms;
            public OverrideDunGen_Room[] BranchMiddleRooms;
            public int DungeonLength;
            public int BranchLentgh;
            public int BranchCount;
            public int Seed;
        }

        /// <summary>
        /// Parent of every placed room; its position is where the begin room is put.
        /// </summary>
        Transform mRootTransform;
        /// <summary>
        /// Every room of the current run in creation order, so index 0 is the begin room; overlap
        /// checks and branch sources both read this list.
        /// </summary>
        List<OverrideDunGen_Room> mCreatedRoomList;
        /// <summary>
        /// Holds both doors of each joint made while placing middle rooms; the end room's joint is
        /// not added.
        /// </summary>
        HashSet<OverrideDunGen_Door> mMainPathConnectedDoorList;
        List<OverrideDunGen_Room> mMainPathRoomList;
        /// <summary>
        /// Holds the begin room plus each room added by a branch, not the main-path middle or end
        /// rooms.
        /// </summary>
        List<OverrideDunGen_Room> mBranchPathRoomList;
        
        List<IOverideDunGen_LimitRule> mRuleList;
        List<IOverideDunGen_Callbacker> mCallbackerList;
        int mSeed = 0;

        public List<OverrideDunGen_Room> CreatedRoomList { get { return mCreatedRoomList; } }
        public HashSet<OverrideDunGen_Door> MainPathConnectedDoorList { get { return mMainPathConnectedDoorList; } }
        public List<OverrideDunGen_Room> MainPathRoomList { get { return mMainPathRoomList; } }
        public List<OverrideDunGen_Room> BranchRoomList { get { return mBranchPathRoomList; } }
        public List<IOverideDunGen_Callbacker> CallbackerList { get { return mCallbackerList; } }
        public List<IOverideDunGen_LimitRule> RuleList { get { return mRuleList; } }
        public int Seed { get { return mSeed; } }
        public OverrideDunGen_Room StartRoom
        {
            get { return CreatedRoomList.Count > 0 ? CreatedRoomList[0] : null; }
        }

        public Action<OverrideDunGen> OnGenerateBeginCB;
        public Action<OverrideDunGen> OnGenerateFinishedCB;

        public OverrideDunGen( Transform root )
        {
            this.mRootTransform = root;
            
            mRuleList = new List<IOverideDunGen_LimitRule>();
            mCallbackerList = new List<IOverideDunGen_Callbacker>();
            mCreatedRoomList = new List<OverrideDunGen_Room>();
            mMainPathRoomList = new List<OverrideDunGen_Room>();
            mBranchPathRoomList = new List<OverrideDunGen_Room>();
            mMainPathConnectedDoorList = new HashSet<OverrideDunGen_Door>();
        }

        public void AddCallbacker( IOverideDunGen_Callbacker callbacker )
        {
            mCallbackerList.Add( callbacker );
        }
        public void RemoveCallbacker( IOverideDunGen_Callbacker callbacker )
        {
            mCallbackerList.Remove( callbacker );
        }

        /// <summary>
        /// Init receives this generator, so a rule can read its lists while generation runs.
        /// </summary>
        public void AddRule( IOverideDunGen_LimitRule rule )
        {
            mRuleList.Add( rule );
            rule.Init( this );
        }

        public void RemoveRule( IOverideDunGen_LimitRule rule )
        {
            mRuleList.Remove( rule );
        }

        public bool Generate( GenerateInfo info )
        {
            // Destroy old rooms
            foreach ( var room in mCreatedRoomList )
            {
                // Old rooms are removed at once, before the lists are cleared, so they cannot take
                // part in the overlap checks of the new run.
                GameObject.DestroyImmediate( room.gameObject );
            }

            // Random
            int randSeed = info.Seed;
            // mSeed keeps the requested value even when it is INVALID_SEED, while randSeed holds
            // the seed actually used.
            mSeed = info.Seed;
            if ( info.Seed == GenerateInfo.INVALID_SEED )
                randSeed = DateTime.Now.Millisecond;
            // Both the collection extension's random source and Unity's random get the same seed.
            Fenbemex.ExMethod.Collection.CollectionEx.ChangeRandomSeed( randSeed );
            UnityEngine.Random.InitState( randSeed );

            mMainPathRoomList.Clear();
            mBranchPathRoomList.Clear();
            mCreatedRoomList.Clear();
            mMainPathConnectedDoorList.Clear();

            var context = new OverrideDunGenContext();
            context.DunGen = this;
            context.GenerateInfo = info;
            context.CurrentDungeonDepth = 0;
            context.IsMainPath = true;
            // Fixed at 2, so both the begin-room block and the end-room block below always run.
            context.DungeonMaxDepth = 2;
            RoomMatchInfo matchInfo = new RoomMatchInfo();
            OverrideDunGen_Room currentRoom = null;


            // The delegate hears only the start and a successful finish; the callbackers also hear
            // the failure paths.
            if ( OnGenerateBeginCB != null )
                OnGenerateBeginCB( this );

            mCallbackerList.ForEach( m => m.OnGenerateBegin( context ) );

            SendCallbackUpdate( context, "SeedInfo", randSeed );

            // Spawn First Terrain
            // add begin room
            context.IsBeginOrEndRoom = true;
            if ( context.DungeonMaxDepth >= 1 )
            {
                // The begin room is placed unrotated and without any door check.
                var beginRoom = GameObject.Instantiate( info.BeginRoom.gameObject ).GetComponent<OverrideDunGen_Room>();
                PlaceRoom( context, beginRoom, mRootTransform.position );

                mBranchPathRoomList.Add( beginRoom );
                mMainPathRoomList.Add( beginRoom );
                mCreatedRoomList.Add( beginRoom );
                SendCallbackUpdate( context, "CreatedNextRoom", beginRoom, true );
                currentRoom = beginRoom;
            }

            // add middle room
            context.IsBeginOrEndRoom = false;
            // Runs for i = 1 up to DungeonLength - 2; with DungeonLength 5 that is i = 1, 2, 3,
            // and with a length of 2 or less no middle room is made.
            for ( int i = 1; i < info.DungeonLength - 1; i++ )
            {
                context.CurrentDungeonDepth = i;
                if ( i == 1 )
                {
                    var firstRoomList = info.MiddleRooms.ToList();
                    // For the first middle room only, candidates are dropped when the trial
                    // dungeon manager's HasFirstRoom returns true for their name.
                    firstRoomList.RemoveAll( it => Cyrivan.ModuleNs.Module<Cyrivan.DungeonModuleNs.TrialRandomDungeonManager>.Self.HasFirstRoom( it.name ) );
                    matchInfo = GenerateNextRoom( context, currentRoom, firstRoomList.ToArray() );
                }
                else
                {
                    matchInfo = GenerateNextRoom( context, currentRoom, info.MiddleRooms );
                }
                SendCallbackUpdate( context, "CreatedNextRoom", currentRoom, matchInfo.IsMatch );

                // On failure, the rooms placed so far stay in the scene and in CreatedRoomList
                // until the next Generate. OnGenerateFinishedCB is not called, and the random seed
                // is left as set.
                if ( !matchInfo.IsMatch )
                {
                    mCallbackerList.ForEach( m => m.OnGenerateFinished( context, false ) );
                    return false;
                }

                currentRoom = matchInfo.CreatedRoom;
                if ( matchInfo.EnterDoor == null || matchInfo.ExitDoor == null )
                {
                    throw new NotImplementedException( "Room is null! " );
                }
                mMainPathRoomList.Add( currentRoom );
                mMainPathConnectedDoorList.Add( matchInfo.EnterDoor );
                mMainPathConnectedDoorList.Add( matchInfo.ExitDoor );
            }
            // add end room
            context.IsBeginOrEndRoom = true;
            if ( context.DungeonMaxDepth > 1 )
            {
                context.CurrentDungeonDepth++;
                // The end room is the only candidate. If it shares a name with the last middle
                // room, or none of its rotations fits at a free exit door, the whole run fails.
                matchInfo = GenerateNextRoom( context, currentRoom, new OverrideDunGen_Room[] { info.EndRoom } );
                if ( matchInfo.IsMatch )
                {
                    mMainPathRoomList.Add( matchInfo.CreatedRoom );
                }
                else
                {
                    // This failure path reports OnGenerateFinished to the callbackers, like the
                    // middle-room failure path.
                    mCallbackerList.ForEach( m => m.OnGenerateFinished( context, false ) );
                    return false;
                }
            }
            context.IsBeginOrEndRoom = false;

            // Create branch section
            SendCallbackUpdate( context, "CreateBranchRoom", null );

            // Rooms and doors placed from here on are marked as off the main path.
            context.IsMainPath = false;
            for ( int branchCounter = 0; branchCounter < info.BranchCount; branchCounter++ )
            {
                // Branches start only from rooms other than the begin and end rooms, and only
                // from rooms with a free exit door; when none is left, branching stops.
                currentRoom = mCreatedRoomList.Skip( 1 ).Where( room => room != mMainPathRoomList[mMainPathRoomList.Count - 1] )
                    .Where( room => room.doorArr.Any( door => ( !door.isConnected ) && door.isExitDoor ) ).RandomSelect();

                if ( currentRoom == null )
                    break;

                // Branch rooms count depth from their source room: with a source depth of 2 and
                // BranchLentgh 3, the branch rooms get depths 2, 3 and 4.
                int depth = currentRoom.depth;

                for ( int branchDepth = 0; branchDepth < info.BranchLentgh; branchDepth++ )
                {
                    context.CurrentDungeonDepth = depth + branchDepth;
                    matchInfo = GenerateNextRoom( context, currentRoom, info.BranchMiddleRooms );
                    // A failed step ends only this branch; the outer loop still makes its
                    // remaining attempts.
                    if ( !matchInfo.IsMatch )
                    {
                        Debug.Log( "Break!" );
                        break;
                    }
                    // EnterDoor belongs to the room just created, so the next branch room is
                    // attached to that room.
                    currentRoom = matchInfo.EnterDoor.hostRoom;
                    mBranchPathRoomList.Add( currentRoom );
                }
            }

            // active unconectFillObj
            foreach ( var room in mCreatedRoomList )
            {
                foreach ( var door in room.doorArr )
                {
                    if ( door.unconnectFillObj == null )
                        continue;
                    // A door's fill object is shown only when no room was attached to that door.
                    door.unconnectFillObj.SetActive( !door.isConnected );
                }
            }

            mCallbackerList.ForEach( m => m.OnGenerateFinished( context, true ) );

            if ( OnGenerateFinishedCB != null )
                OnGenerateFinishedCB( this );

            // After a successful run, both generators are reseeded from the clock so that later
            // random calls do not continue the seeded sequence.
            Fenbemex.ExMethod.Collection.CollectionEx.ChangeRandomSeed( DateTime.Now.Millisecond );
            UnityEngine.Random.InitState( DateTime.Now.Millisecond );

            return true;
        }

        public Bounds GetDungeonBounds()
        {
            // Merges the WorldBounds of each created room into one bounds.
            return Fenbemex.FenbemexMathHelper.CombineBounds( mCreatedRoomList.Select( m =>
            m.WorldBounds
             ).ToArray() );
        }

        /// <summary>
        /// Outcomes of TryMatchDoor. It checks in this order, Connected, TypeError, SizeError,
        /// DirectionError, BoundsIntersects, and returns the first that fails; None means the door
        /// pair fits.
        /// </summary>
        enum MatchDoorErrorTypeEnum
        {
            None,
            Connected,
            TypeError,
            SizeError,
            DirectionError,
            BoundsIntersects,
        }

        /// <summary>
        /// Result of a placement attempt; the doors, point and room are set only when IsMatch is
        /// true.
        /// </summary>
        public struct RoomMatchInfo
        {
            public bool IsMatch;
            public OverrideDunGen_Door ExitDoor;
            public OverrideDunGen_Door EnterDoor;
            public Vector3 ConnectPoint;
            public OverrideDunGen_Room CreatedRoom;
        }

        /// <summary>
        /// Tries candidates in shuffled order. Each must pass the name and rule checks, and then
        /// each of its four rotated copies is tried. The first copy that MatchNextRoom accepts is
        /// placed and added to CreatedRoomList, and every other copy is destroyed.
        /// </summary>
        RoomMatchInfo GenerateNextRoom( OverrideDunGenContext context, OverrideDunGen_Room currentRoom, OverrideDunGen_Room[] creatableRooms )
        {
            foreach ( var randomedCreatableRoom in creatableRooms.Random().ToArray() )
            {
                SendCallbackUpdate( context, "TryCreateNextRoom", randomedCreatableRoom );

                // Names stay equal to the prefab name (see GetRotatedRoom), so a prefab never
                // directly follows a room of the same name.
                if ( currentRoom.name == randomedCreatableRoom.name )
                {
                    SendCallbackUpdate( context, "RoomNameRepeat", randomedCreatableRoom );
                    continue;
                }

                // match rule 
                SendCallbackUpdate( context, "TryMatchRule", randomedCreatableRoom );

                // The chosen rule is the first one, in shuffled order, whose Execute returns true.
                var ruleResult = mRuleList.Random().FirstOrDefault( m => m.Execute( context, currentRoom, randomedCreatableRoom ) );

                if( ruleResult == null )
                {
                    SendCallbackUpdate( context, "MatchRuleFailure", randomedCreatableRoom, ruleResult );
                }
                else
                {
                    SendCallbackUpdate( context, "MatchRuleSuccess", randomedCreatableRoom, ruleResult );
                }

                // With an empty rule list, "MatchRuleFailure" is still sent but the candidate is
                // not skipped; with rules present, at least one must pass.
                if ( mRuleList.Count > 0 && ruleResult == null )
                    continue;

                // Rot
                SendCallbackUpdate( context, "TryMatchRot", randomedCreatableRoom );

                var rotatedRoomArr = GetRotatedRoom( randomedCreatableRoom );

                rotatedRoomArr = rotatedRoomArr.Random().ToArray();

                for ( int rotCounter = 0; rotCounter < rotatedRoomArr.Length; rotCounter++ )
                {
                    var rotRoom = rotatedRoomArr[rotCounter];

                    // try match all doors
                    var matchInfo = MatchNextRoom( context, currentRoom, rotRoom );

                    if ( matchInfo.IsMatch )
                    {
                        SendCallbackUpdate( context, "MatchRotSuccess", rotRoom );
                        PlaceRoom( context, rotRoom, matchInfo.ConnectPoint, matchInfo.ExitDoor, matchInfo.EnterDoor );
                        mCreatedRoomList.Add( rotRoom );

                        // destroy other
                        var removeRotatedRoomList = rotatedRoomArr.Where( m => m != null ).ToList();
                        removeRotatedRoomList.Remove( rotRoom );

                        foreach ( var removeRoom in removeRotatedRoomList )
                        {
                            GameObject.DestroyImmediate( removeRoom.gameObject );
                        }

                        return matchInfo;
                    }
                    else
                    {
                        SendCallbackUpdate( context, "MatchRotFailure", rotRoom );
                        // A copy that does not fit is destroyed at once, so a fully failed
                        // candidate leaves nothing behind.
                        GameObject.DestroyImmediate( rotRoom.gameObject );
                    }
                }
            }

            // Reached when every candidate and rotation fails; the returned doors and room are
            // null.
            return new RoomMatchInfo()
            {
                IsMatch = false,
            };
        }

        RoomMatchInfo MatchNextRoom( OverrideDunGenContext context, OverrideDunGen_Room currentRoom, OverrideDunGen_Room nextRoom )
        {
            // Every exit door of the current room is paired with every enter door of the next
            // room, both in shuffled order. Already-connected doors are included here and rejected
            // later by TryMatchDoor.
            var currentDoorArr = currentRoom.doorArr.Where( m => m.isExitDoor ).Random();

            if ( nextRoom.doorArr.Any( m => m == null ) )
                Debug.LogError( "Error! Room Contain null door: " + nextRoom.name );

            var nextDoorArr = nextRoom.doorArr.Where( m => m.isEnterDoor ).Random();

            // match all combine
            foreach ( var curDoor in currentDoorArr )
            {
                foreach ( var nextDoor in nextDoorArr )
                {
                    // half process

                    // half, place nextRoom
                    var orinPos = nextRoom.transform.position;
                    // Offset from the door to the room origin. Example: a room at (0,0,0) with
                    // nextDoor at (0,0,-5) and curDoor at (10,0,20) gives offset (0,0,5), so the
                    // room moves to (10,0,25) and the two doors coincide.
                    var moveToMatchDoor = nextRoom.transform.position - nextDoor.transform.position;
                    nextRoom.transform.position = curDoor.transform.position + moveToMatchDoor;
                    SendCallbackUpdate( context, "Match Door - ModifyRoomPosition", nextRoom, nextDoor, curDoor );

                    // half, match door condition
                    switch ( TryMatchDoor( context, curDoor, nextDoor ) )
                    {
                        case MatchDoorErrorTypeEnum.Connected:
                            {
                                SendCallbackUpdate( context, "Match Door - Door Connected", nextRoom, nextDoor, curDoor );
                                break;
                            }
                        case MatchDoorErrorTypeEnum.TypeError:
                            {
                                SendCallbackUpdate( context, "Match Door - Door Type Error", nextRoom, nextDoor, curDoor );
                                break;
                            }
                        case MatchDoorErrorTypeEnum.SizeError:
                            {
                                SendCallbackUpdate( context, "Match Door - Door Size Error", nextRoom, nextDoor, curDoor );
                                break;
                            }
                        case MatchDoorErrorTypeEnum.DirectionError:
                            {
                                var directionAngle = Vector3.Angle( nextDoor.transform.forward, -curDoor.transform.forward );
                                SendCallbackUpdate( context, "Match Door - Door Direction Error", nextRoom, nextDoor, curDoor, directionAngle );
                                break;
                            }
                        case MatchDoorErrorTypeEnum.BoundsIntersects:
                            {
                                var intersectRoom = mCreatedRoomList.FirstOrDefault( m => m.WorldBounds.Intersects( nextRoom.WorldBounds ) );
                                SendCallbackUpdate( context, "Match Door - BoundsContract", intersectRoom, nextRoom );
                                // Only an overlap failure restores the old position; after other
                                // failures the room stays at the last door tried.
                                nextRoom.transform.position = orinPos;
                                break;
                            }
                        default:
                            {
                                // The first passing pair wins, and the room is left in the matched
                                // position.
                                return new RoomMatchInfo()
                                {
                                    IsMatch = true,
                                    ConnectPoint = nextRoom.transform.position,
                                    CreatedRoom = nextRoom,
                                    EnterDoor = nextDoor,
                                    ExitDoor = curDoor
                                };
                            }
                    }
                }
            }

            // Default struct: IsMatch is false and all references are null.
            return new RoomMatchInfo();
        }

        void PlaceRoom( OverrideDunGenContext context, OverrideDunGen_Room room, Vector3 position, OverrideDunGen_Door connectedExitDoor = null, OverrideDunGen_Door connectedEnterDoor = null )
        {
            room.transform.parent = mRootTransform;
            room.isMainPath = context.IsMainPath;
            room.depth = context.CurrentDungeonDepth;
            room.transform.position = position;

            // The new room's parent is the room owning the exit door; the begin room gets null.
            room.parent = connectedExitDoor == null ? null : connectedExitDoor.hostRoom;

            // Both doors are marked connected and point at each other. From then on TryMatchDoor
            // rejects them, and they no longer count as free doors for branch sources.
            if ( connectedExitDoor != null )
            {
                // close connectedDoor
                connectedExitDoor.isConnected = true;
                connectedExitDoor.isInMainPath = context.IsMainPath;
                connectedExitDoor.connectedAnotherDoor = connectedEnterDoor;

                connectedEnterDoor.isConnected = true;
                connectedEnterDoor.isInMainPath = context.IsMainPath;
                connectedEnterDoor.connectedAnotherDoor = connectedExitDoor;
            }
        }

        void SendCallbackUpdate( OverrideDunGenContext context, string message, params object[] args )
        {
            // The message string and its args go to every callbacker's OnGenerateUpdate, in list
            // order.
            mCallbackerList.ForEach( m => m.OnGenerateUpdate( context, message, args ) );
        }

        MatchDoorErrorTypeEnum TryMatchDoor( OverrideDunGenContext context, OverrideDunGen_Door exitDoor, OverrideDunGen_Door enterDoor )
        {
            var nextRoom = enterDoor.hostRoom;
            // Repeats the door-to-door placement, so the checks below also hold when this method
            // is called on its own.
            var moveToMatch = nextRoom.transform.position - enterDoor.transform.position;
            nextRoom.transform.position = exitDoor.transform.position + moveToMatch;

            if ( enterDoor.isConnected || exitDoor.isConnected )
            {
                return MatchDoorErrorTypeEnum.Connected;
            }

            // door type
            if ( enterDoor.doorTypeArr.Length > 0 && exitDoor.doorTypeArr.Length > 0
                && enterDoor.doorTypeArr.Intersect( exitDoor.doorTypeArr ).Count() == 0 )
            {
                return MatchDoorErrorTypeEnum.TypeError;
            }

            // door size
            if ( ( enterDoor.doorSize - exitDoor.doorSize ).sqrMagnitude >
        enterDoor.doorSizeError )
            {
                return MatchDoorErrorTypeEnum.SizeError;
            }

            // anti virection match
            if ( Vector3.Angle( enterDoor.transform.forward, -exitDoor.transform.forward ) > 10 )
            {
                return MatchDoorErrorTypeEnum.DirectionError;
            }

            // bounds contrain
            if ( context.DunGen.CreatedRoomList.Any( m => m.WorldBounds.Intersects( nextRoom.WorldBounds ) ) )
            {
                return MatchDoorErrorTypeEnum.BoundsIntersects;
            }

            return MatchDoorErrorTypeEnum.None;
        }

        OverrideDunGen_Room[] GetRotatedRoom( OverrideDunGen_Room room )
        {
            // Four turns about the gravity axis: 0, 90, -90 and 180 degrees.
            Quaternion[] quaternionRotArr = new Quaternion[4]{
        Quaternion.AngleAxis(0,Physics.gravity.normalized),
        Quaternion.AngleAxis(90,Physics.gravity.normalized),
        Quaternion.AngleAxis(-90,Physics.gravity.normalized),
        Quaternion.AngleAxis(180,Physics.gravity.normalized)
            };

            var resultArr = new OverrideDunGen_Room[4];
            for ( int rotCounter = 0; rotCounter < quaternionRotArr.Length; rotCounter++ )
            {
                var rotQuaternion = quaternionRotArr[rotCounter];
                var newRoom = GameObject.Instantiate( room.gameObject ).GetComponent<OverrideDunGen_Room>();
                // Instantiate appends "(Clone)" to the name; restoring it keeps the name-repeat
                // check in GenerateNextRoom working.
                newRoom.name = room.name;
                // init bounds
                var bMin = newRoom.bounds.min;
                var bMax = newRoom.bounds.max;
                var matrix = rotQuaternion;
                // Rotating the two corners can swap them on an axis. Example: with a 180 degree
                // turn, min (-1,0,-2) and max (1,2,2) become (1,0,2) and (-1,2,-2), giving size
                // (-2,2,-4).
                bMin = matrix * bMin;
                bMax = matrix * bMax;
                newRoom.transform.rotation = rotQuaternion;
                newRoom.bounds = new Bounds() { min = bMin, max = bMax };
                var bsize = newRoom.bounds.size;
                bsize.x = Mathf.Abs( bsize.x );
                bsize.y = Mathf.Abs( bsize.y );
                bsize.z = Mathf.Abs( bsize.z );
                // Taking the absolute value of each size component keeps the center and gives a
                // valid size; in the example above the size becomes (2,2,4) around center (0,1,0).
                newRoom.bounds.size = bsize;

                resultArr[rotCounter] = newRoom;
            }

            return resultArr;
        }
    }
}
