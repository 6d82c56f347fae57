/*
 * Models one tile of a road-laying grid: its piece type, facing, score value, optional bonus,
 * screen position and the textures that draw it. Initialize must run first, because setFieldType
 * loads its textures through the stored Game's content manager. The sand and old-graphics flags
 * are read only when textures are loaded, so they must be set before the type or bonus that should
 * use them. During play, getTargetRotation turns a travel direction into the next one, and
 * deactivate marks the tile as spent so it is hidden and rejects further movement. Update advances
 * the construction-site animation, and Draw renders base texture plus overlay in its own sprite
 * batch.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Asphalt_Jungle
{
    public class Field
    {

        /// <summary>
        /// When true, Draw renders nothing and getTargetRotation returns INVALID_MOVEMENT for any
        /// direction; deactivate sets it and activate clears it, and being public it can also be
        /// written directly.
        /// </summary>
        public bool hasBeenUsed;

        /// <summary>
        /// Source of the content manager for every texture load; null until Initialize, so any type
        /// or bonus change before then throws a NullReferenceException.
        /// </summary>
        private Game myGame;
        /// <summary>
        /// One texture per FieldRotation value; Draw picks the one matching the current rotation.
        /// Types that look the same in every facing load the same asset into all four.
        /// </summary>
        private Texture2D topTexture, 
                          rightTexture,
                          downTexture, 
                          leftTexture;
        /// <summary>
        /// Top-left pixel position passed straight to SpriteBatch.Draw.
        /// </summary>
        private Vector2 texturePos = Vector2.Zero;

        /// <summary>
        /// Three-frame overlays loaded only for CONSTRUCTION_SITE: the top-down list is drawn for
        /// TOP and DOWN, the left-right list for RIGHT and LEFT.
        /// </summary>
        private List<Texture2D> animationLeftRight, animationTopDown;
        /// <summary>
        /// Milliseconds each construction animation frame stays visible, also the upper bound of
        /// the random start offset.
        /// </summary>
        private double animationChangeTime = 666.0f;

        /// <summary>
        /// Base score for the piece, set by setFieldType (50 for the three road pieces, 0
        /// otherwise) and overwritable with setPoints; getPoints adds or subtracts the bonus on
        /// top.
        /// </summary>
        private int points;
        /// <summary>
        /// Checked only by getPoints and setBonusType; setFieldType always loads from the non-old
        /// asset paths.
        /// </summary>
        private bool useOldGraphicSet;
        /// <summary>
        /// Selects the sand variants of road, start and bonus textures; fountain, plaza and
        /// construction site load the same assets either way.
        /// </summary>
        private bool sandLevel;
        private FieldType type;
        private FieldRotation rotation;
        private BonusTypes bonusType;

        /// <summary>
        /// The int overloads cast raw numbers to these members, so the order defines the numeric
        /// codes 0 to 6.
        /// </summary>
        public enum FieldType : int
        {
            ARROW_STRAIGHT,
            ARROW_LEFTDOWN,
            ARROW_CROSSING,
            DECO_FOUNTAIN,
            DECO_PLAZA,
            CONSTRUCTION_SITE,
            START
        }
        /// <summary>
        /// Ordered clockwise from TOP as 0 to 3; rotateLeft and rotateRight step through that cycle
        /// and setFieldRotation(int) casts onto these codes.
        /// </summary>
        public enum FieldRotation : int
        {
            TOP,
            RIGHT,
            DOWN,
            LEFT
        }

        /// <summary>
        /// Only an ARROW_CROSSING tile can hold a value other than NOTHING, since setBonusType
        /// returns early for other types.
        /// </summary>
        public enum BonusTypes : int
        {
            NOTHING,
            PLUS_100,
            PLUS_250,
            MINUS100,
            MINUS250
        }

        /// <summary>
        /// Six covers the FieldType codes 0 through 5, ARROW_STRAIGHT to CONSTRUCTION_SITE; START,
        /// code 6, lies outside that range.
        /// </summary>
        private static int nrOfFieldTypes = 6;
        private static int nrOfRotations = 4;

        /// <summary>
        /// Makes Initialize run once; later calls keep the original Game and current type.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Milliseconds accumulated toward the next frame change, seeded randomly when the tile
        /// becomes a construction site.
        /// </summary>
        private double animationChangeTimer;
        /// <summary>
        /// Index into both animation lists; both have three entries, so wrapping on one list's
        /// count keeps it valid for the other.
        /// </summary>
        private int animationPictureNr;

        #region Public Methods

        /// <summary>
        /// Directions of travel used by getTargetRotation, plus two results: UNCHANGED keeps the
        /// incoming direction and INVALID_MOVEMENT rejects the move.
        /// </summary>
        public enum TargetRotation : int
        {
            UP,
            RIGHT,
            DOWN,
            LEFT,

            UNCHANGED,
            INVALID_MOVEMENT
        }

        /// <summary>
        /// Stores the Game and gives the tile a straight road facing TOP; because setFieldType
        /// reads sandLevel, a tile initialized before setSandLevelMode gets the non-sand straight
        /// textures until its type is set again.
        /// </summary>
        public void Initialize(Game g)
        {
            // A second call returns before touching myGame or reloading textures.
            if (this.isInitialized == true) { return; }
            this.isInitialized = true;

            this.myGame = g;

            this.setFieldType(FieldType.ARROW_STRAIGHT);
            this.setFieldRotation(FieldRotation.TOP);
        }

        /// <summary>
        /// Takes effect only on the next setFieldType or setBonusType call; textures already loaded
        /// stay as they are.
        /// </summary>
        public void setSandLevelMode(bool b)
        {
            this.sandLevel = b;
        }

        /// <summary>
        /// Like the sand flag, it is read only when bonus or crossing textures are next loaded.
        /// </summary>
        public void setGraphicsMode(bool old)
        {
            this.useOldGraphicSet = old;
        }

        /// <summary>
        /// Returns base points adjusted by the bonus, and as a side effect replaces a bonus tile's
        /// marker textures with plain crossing textures. The bonus itself is not cleared, so each
        /// further call returns the same adjusted total.
        /// </summary>
        public int getPoints()
        {
            // The crossing asset is chosen from the same old-graphics and sand flags that picked
            // the bonus marker, so the tile switches to the matching plain crossing.
            if (this.bonusType != BonusTypes.NOTHING)
            {
                if (this.useOldGraphicSet == true)
                {
                    this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/old/road_crossing");
                    this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/old/road_crossing");
                    this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/old/road_crossing");
                    this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/old/road_crossing");
                }
                else
                {
                    if (this.sandLevel == false)
                    {
                        this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/road_crossing");
                        this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/road_crossing");
                        this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/road_crossing");
                        this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/road_crossing");
                    }
                    else
                    {
                        this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/road_crossing_sand");
                        this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/road_crossing_sand");
                        this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/road_crossing_sand");
                        this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/road_crossing_sand");
                    }
                }
            }
            
            // Example: a crossing scores 50 from setFieldType; with PLUS_250 this returns 300,
            // with MINUS100 it returns -50, as nothing clamps at zero.
            switch (this.bonusType)
            {
                case BonusTypes.NOTHING: return this.points;
                case BonusTypes.PLUS_100: return this.points + 100;
                case BonusTypes.PLUS_250: return this.points + 250;
                case BonusTypes.MINUS100: return this.points - 100;
                case BonusTypes.MINUS250: return this.points - 250;
                default: return this.points; 
            }
        }
        public void setPoints(int p)
        {
            this.points = p;
        }

        /// <summary>
        /// Attaches a score bonus to a crossing tile and loads the marker texture for it into all
        /// four rotation slots, since a crossing looks the same in every facing.
        /// </summary>
        public void setBonusType(BonusTypes b)
        {
            // Type must already be ARROW_CROSSING; on any other tile the call is a no-op and
            // bonusType keeps its previous value.
            if (this.type != FieldType.ARROW_CROSSING) { return; }
            this.bonusType = b;
            // Each bonus has three asset variants, checked in this order: old graphic set, then
            // sand, then default.
            switch (this.bonusType)
            {
                // Choosing NOTHING leaves whatever textures are loaded, so a marker from an
                // earlier bonus stays visible.
                case BonusTypes.NOTHING: break;
                case BonusTypes.PLUS_100: 
                    if (this.useOldGraphicSet == true)
                    {
                        this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/old/bonus_100");
                        this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/old/bonus_100");
                        this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/old/bonus_100");
                        this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/old/bonus_100");
                    }
                    else
                    {
                        if (this.sandLevel == true)
                        {
                            this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_100_sand");
                            this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_100_sand");
                            this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_100_sand");
                            this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_100_sand");
                        }
                        else
                        {
                            this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_100");
                            this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_100");
                            this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_100");
                            this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_100");
                        }
                    }
                    break;

                case BonusTypes.PLUS_250:
                    if (this.useOldGraphicSet == true)
                    {
                        this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/old/bonus_250");
                        this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/old/bonus_250");
                        this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/old/bonus_250");
                        this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/old/bonus_250");
                    }
                    else
                    {
                        if (this.sandLevel == true)
                        {
                            this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_250_sand");
                            this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_250_sand");
                            this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_250_sand");
                            this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_250_sand");
                        }
                        else
                        {
                            this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_250");
                            this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_250");
                            this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_250");
                            this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_250");
                        }
                    }
                    break;

                case BonusTypes.MINUS100:
                    if (this.useOldGraphicSet == true)
                    {
                        this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/old/bonus_minus_100");
                        this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/old/bonus_minus_100");
                        this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/old/bonus_minus_100");
                        this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/old/bonus_minus_100");
                    }
                    else
                    {
                        if (this.sandLevel == true)
                        {
                            this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_minus_100_sand");
                            this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_minus_100_sand");
                            this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_minus_100_sand");
                            this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_minus_100_sand");
                        }
                        else
                        {
                            this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_minus_100");
                            this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_minus_100");
                            this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_minus_100");
                            this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_minus_100");
                        }
                    }
                break;

                case BonusTypes.MINUS250:
                    if (this.useOldGraphicSet == true)
                    {
                        this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/old/bonus_minus_250");
                        this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/old/bonus_minus_250");
                        this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/old/bonus_minus_250");
                        this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/old/bonus_minus_250");
                    }
                    else
                    {
                        if (this.sandLevel == true)
                        {
                            this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_minus_250_sand");
                            this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_minus_250_sand");
                            this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_minus_250_sand");
                            this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_minus_250_sand");
                        }
                        else
                        {
                            this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_minus_250");
                            this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_minus_250");
                            this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_minus_250");
                            this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/bonus_minus_250");
                        }
                    }
                break;
            }
        }
        public BonusTypes getBonusType()
        {
            return this.bonusType;
        }

        /// <summary>
        /// Returns the fixed count of six type codes described at the field, for callers picking a
        /// type by number.
        /// </summary>
        public int getAvaiblableNrOfFieldTypes()
        {
            return nrOfFieldTypes;
        }

        /// <summary>
        /// Four matches the FieldRotation codes 0 to 3.
        /// </summary>
        public int getAvailableNrOfRotations()
        {
            return nrOfRotations;
        }

        /// <summary>
        /// Coordinates are stored as float in the Vector2 and truncated back by getPosX and
        /// getPosY.
        /// </summary>
        public void setPosition(int x, int y)
        {
            this.texturePos.X = x;
            this.texturePos.Y = y;
        }
        public void setPosition(Vector2 pos)
        {
            this.texturePos = pos;
        }
        public Vector2 getPosition()
        {
            return this.texturePos;
        }
        /// <summary>
        /// The cast drops any fraction; a position set to 12.7 from the Vector2 overload reads back
        /// as 12.
        /// </summary>
        public int getPosX()
        {
            return (int)this.texturePos.X;
        }
        public int getPosY()
        {
            return (int)this.texturePos.Y;
        }

        /// <summary>
        /// Stores the type, then loads its four rotation textures and resets points. Every branch
        /// but the default reassigns the textures, so no texture from the previous type carries
        /// over. bonusType is not touched, so a bonus set earlier stays in effect for getPoints.
        /// </summary>
        public void setFieldType(FieldType t)
        {
            this.type = t;
            // Every case that loads content dereferences myGame, so this must follow Initialize.
            switch(this.type)
            {
                case FieldType.ARROW_STRAIGHT:
                    
                    // Straight road reuses the top-down and left-right images for opposite
                    // facings, with separate assets for DOWN and LEFT on the non-sand set.
                    if (this.sandLevel == false)
                    {
                        this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/road_straight_topDown");
                        this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/road_straight_leftRight");
                        this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/road_straight_topDown2");
                        this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/road_straight_leftRight2");
                    }
                    else
                    {
                        this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/road_straight_topDown_sand");
                        this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/road_straight_leftRight_sand");
                        this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/road_straight_topDown_sand");
                        this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/road_straight_leftRight_sand");
                    }

                    
                    // This overwrites any earlier setPoints value, so custom points must be set
                    // after the type.
                    this.points = 50;
                    break;

                case FieldType.ARROW_LEFTDOWN:
                    if (this.sandLevel == false)
                    {
                        this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/road_curve_downLeft");
                        this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/road_curve_leftUp");
                        this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/road_curve_topRight");
                        this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/road_curve_rightDown");
                    }
                    else
                    {
                        this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/road_curve_downLeft_sand");
                        this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/road_curve_leftUp_sand");
                        this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/road_curve_upRight_sand");
                        this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/road_curve_downRight_sand");
                    }
                    
                    this.points = 50;
                    break;
                    
                case FieldType.ARROW_CROSSING:
                    if (this.sandLevel == false)
                    {
                        this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/road_crossing");
                        this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/road_crossing");
                        this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/road_crossing");
                        this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/road_crossing");
                    }
                    else
                    {
                        this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/road_crossing_sand");
                        this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/road_crossing_sand");
                        this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/road_crossing_sand");
                        this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/road_crossing_sand");
                    }
                    
                    this.points = 50;
                    break;

                // Decorations have no sand or old-graphics variant, and with 0 points and no case
                // in getTargetRotation they only block movement.
                case FieldType.DECO_FOUNTAIN:
                    this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/fountain2");
                    this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/fountain2");
                    this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/fountain2");
                    this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/fountain2");
                    this.points = 0;
                    break;

                case FieldType.DECO_PLAZA:
                    this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/tree");
                    this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/tree");
                    this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/tree");
                    this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/tree");
                    this.points = 0;
                    break;
                    
                case FieldType.CONSTRUCTION_SITE:
                    // Random start between 0 and 665 ms staggers the frame changes of neighbouring
                    // construction sites. A new Random is created per call.
                    this.animationChangeTimer = new Random().Next(0, (int)animationChangeTime);
                    this.animationLeftRight = new List<Texture2D>();
                    this.animationLeftRight.Add(this.myGame.Content.Load<Texture2D>("graphics/animated/construction_site_leftright_1"));
                    this.animationLeftRight.Add(this.myGame.Content.Load<Texture2D>("graphics/animated/construction_site_leftright_2"));
                    this.animationLeftRight.Add(this.myGame.Content.Load<Texture2D>("graphics/animated/construction_site_leftright_3"));
                    this.animationTopDown = new List<Texture2D>();
                    this.animationTopDown.Add(this.myGame.Content.Load<Texture2D>("graphics/animated/construction_site_topdown_1"));
                    this.animationTopDown.Add(this.myGame.Content.Load<Texture2D>("graphics/animated/construction_site_topdown_2"));
                    this.animationTopDown.Add(this.myGame.Content.Load<Texture2D>("graphics/animated/construction_site_topdown_3"));

                    // Static base images drawn under the animation overlay; TOP/DOWN share one
                    // image and RIGHT/LEFT the other.
                    this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/construction_site_topdown");
                    this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/construction_site_leftright");
                    this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/construction_site_topdown");
                    this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/construction_site_leftright");
                    this.points = 0;
                    break;

                // The start tile scores nothing and, in getTargetRotation, emits its own facing as
                // the first travel direction.
                case FieldType.START:
                    
                    if (this.sandLevel == false)
                    {
                        this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/road_start_top");
                        this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/road_start_right");
                        this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/road_start_down");
                        this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/road_start_left");
                    }
                    else
                    {
                        this.topTexture = this.myGame.Content.Load<Texture2D>("graphics/road_start_top_sand");
                        this.rightTexture = this.myGame.Content.Load<Texture2D>("graphics/road_start_right_sand");
                        this.downTexture = this.myGame.Content.Load<Texture2D>("graphics/road_start_down_sand");
                        this.leftTexture = this.myGame.Content.Load<Texture2D>("graphics/road_start_left_sand");
                    }
                    
                    this.points = 0;
                    break;

                // An int code outside 0 to 6 reaches here: the type is stored, but textures and
                // points from the previous type remain.
                default: break;
            }
        }
        /// <summary>
        /// Unchecked cast; see the default case for out-of-range codes.
        /// </summary>
        public void setFieldType(int t)
        {
            this.setFieldType((FieldType)t);
        }
        public FieldType getFieldType()
        {
            return this.type;
        }

        /// <summary>
        /// Only stores the value; Draw and getTargetRotation read it on their next call.
        /// </summary>
        public void setFieldRotation(FieldRotation r)
        {
            this.rotation = r;
        }
        /// <summary>
        /// An out-of-range code is stored as is, after which Draw shows nothing, both rotate
        /// methods leave it unchanged and getTargetRotation rejects every move except on a
        /// crossing.
        /// </summary>
        public void setFieldRotation(int r)
        {
            this.rotation = (FieldRotation)r;
        }
        public FieldRotation getFieldRotation()
        {
            return this.rotation;
        }
        public bool isSandLevel()
        {
            return this.sandLevel;
        }
        public bool getGraphicsMode()
        {
            return this.useOldGraphicSet;
        }

        /// <summary>
        /// Type first, because setFieldType does not touch rotation but must run before the
        /// rotation is relied on for drawing the new textures.
        /// </summary>
        public void setFieldTypeAndRotation(FieldType t, FieldRotation r)
        {
            this.setFieldType(t);
            this.setFieldRotation(r);
        }
        public void setFieldTypeAndRotation(int t, int r)
        {
            this.setFieldType((FieldType)t);
            this.setFieldRotation((FieldRotation)r);
        }

        /// <summary>
        /// Turns a quarter counterclockwise: TOP to LEFT, LEFT to DOWN, DOWN to RIGHT, RIGHT to
        /// TOP.
        /// </summary>
        public void rotateLeft()
        {
            switch(this.rotation)
            {
                case FieldRotation.TOP    : this.rotation = FieldRotation.LEFT; break;
                case FieldRotation.RIGHT  : this.rotation = FieldRotation.TOP; break;
                case FieldRotation.DOWN   : this.rotation = FieldRotation.RIGHT; break;
                case FieldRotation.LEFT   : this.rotation = FieldRotation.DOWN; break;
                default: break;

            }
        }

        /// <summary>
        /// Marks the tile as spent: it vanishes from Draw and refuses all movement until activate.
        /// </summary>
        public void deactivate()
        {
            this.hasBeenUsed = true;
        }
        /// <summary>
        /// Turns a quarter clockwise, the reverse of rotateLeft; four calls return to the starting
        /// rotation.
        /// </summary>
        public void rotateRight()
        {
            switch (this.rotation)
            {
                case FieldRotation.TOP: this.rotation = FieldRotation.RIGHT; break;
                case FieldRotation.RIGHT: this.rotation = FieldRotation.DOWN; break;
                case FieldRotation.DOWN: this.rotation = FieldRotation.LEFT; break;
                case FieldRotation.LEFT: this.rotation = FieldRotation.TOP; break;
                default: break;
            }
        }

        /// <summary>
        /// Advances the construction overlay by at most one frame per call; other types ignore the
        /// call.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (this.type == FieldType.CONSTRUCTION_SITE)
            {
                this.animationChangeTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                // Example: timer 600 and a 100 ms frame gives 700, above 666, so it drops to 34
                // and the frame index moves on; the remainder is kept so timing does not drift.
                if (this.animationChangeTimer > this.animationChangeTime)
                {
                    this.animationChangeTimer -= this.animationChangeTime;
                    this.animationPictureNr++;
                    // With three frames the index cycles 0, 1, 2, 0.
                    if (this.animationPictureNr >= this.animationLeftRight.Count)
                    {
                        this.animationPictureNr = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the rotation's base texture at texturePos and, for construction sites, the current
        /// animation frame on top. Each case opens and closes its own SpriteBatch, so the caller
        /// must not have Begin active on the same batch or XNA throws.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            // Only topTexture is checked; the other three are assumed loaded alongside it, which
            // every setFieldType case does.
            if (this.topTexture == null) { return; }
            if (this.topTexture.IsDisposed == true) { return; }

            // Spent tiles are skipped entirely, which is how used road pieces disappear.
            if (this.hasBeenUsed == true)
            {
                return;
            }
            
            switch (this.rotation)
            {
                case FieldRotation.TOP:
                // Alpha blending lets the overlay frame show the base image through its
                // transparent pixels.
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    spriteBatch.Draw(this.topTexture, this.texturePos, Color.White);
                    // The overlay is drawn after the base inside the same batch; with Deferred
                    // sorting that order puts it on top.
                    if (this.type == FieldType.CONSTRUCTION_SITE)
                    {
                        spriteBatch.Draw(this.animationTopDown[this.animationPictureNr], this.texturePos, Color.White);
                    }
                    spriteBatch.End();
                    break;

                case FieldRotation.RIGHT:
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    spriteBatch.Draw(this.rightTexture, this.texturePos, Color.White);
                    if (this.type == FieldType.CONSTRUCTION_SITE)
                    {
                        spriteBatch.Draw(this.animationLeftRight[this.animationPictureNr], this.texturePos, Color.White);
                    }
                    spriteBatch.End();
                    break;

                case FieldRotation.DOWN:
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    spriteBatch.Draw(this.downTexture, this.texturePos, Color.White);
                    if (this.type == FieldType.CONSTRUCTION_SITE)
                    {
                        spriteBatch.Draw(this.animationTopDown[this.animationPictureNr], this.texturePos, Color.White);
                    }
                    spriteBatch.End();
                    break;

                case FieldRotation.LEFT:
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    spriteBatch.Draw(this.leftTexture, this.texturePos, Color.White);
                    if (this.type == FieldType.CONSTRUCTION_SITE)
                    {
                        spriteBatch.Draw(this.animationLeftRight[this.animationPictureNr], this.texturePos, Color.White);
                    }
                    spriteBatch.End();
                    break;

                default: break;
            }
        }

        /// <summary>
        /// Reverses deactivate, making the tile visible and passable again.
        /// </summary>
        public void activate()
        {
            this.hasBeenUsed = false;
        }

        /// <summary>
        /// Given the direction a mover travels when entering this tile, returns the direction it
        /// leaves in, UNCHANGED to keep going, or INVALID_MOVEMENT when the piece does not connect.
        /// Types without a case, such as decorations and construction sites, fall through to
        /// INVALID_MOVEMENT.
        /// </summary>
        public TargetRotation getTargetRotation(TargetRotation incoming)
        {
            // A spent tile blocks movement before its type is even examined.
            if (this.hasBeenUsed == true)
            {
                return TargetRotation.INVALID_MOVEMENT;
            }

            switch (this.type)
            {
                case FieldType.ARROW_STRAIGHT:
                    // TOP and DOWN accept vertical travel in either direction, RIGHT and LEFT
                    // horizontal; a straight piece never turns.
                    switch (this.rotation)
                    {
                        case FieldRotation.TOP:
                            if (incoming == TargetRotation.DOWN)    { return TargetRotation.UNCHANGED; }
                            if (incoming == TargetRotation.UP)      { return TargetRotation.UNCHANGED; }
                            return TargetRotation.INVALID_MOVEMENT;

                        case FieldRotation.RIGHT:
                            if (incoming == TargetRotation.LEFT)    { return TargetRotation.UNCHANGED; }
                            if (incoming == TargetRotation.RIGHT)   { return TargetRotation.UNCHANGED; }
                            return TargetRotation.INVALID_MOVEMENT;

                        case FieldRotation.DOWN:
                            if (incoming == TargetRotation.DOWN)    { return TargetRotation.UNCHANGED; }
                            if (incoming == TargetRotation.UP)      { return TargetRotation.UNCHANGED; }
                            return TargetRotation.INVALID_MOVEMENT;

                        case FieldRotation.LEFT:
                            if (incoming == TargetRotation.LEFT)    { return TargetRotation.UNCHANGED; }
                            if (incoming == TargetRotation.RIGHT)   { return TargetRotation.UNCHANGED; }
                            return TargetRotation.INVALID_MOVEMENT;

                        default: break;
                    }
                    break;

                case FieldType.ARROW_LEFTDOWN:
                    // Each facing pairs two entry directions with two exits. Example with TOP:
                    // travelling RIGHT leaves going DOWN, travelling UP leaves going LEFT; any
                    // other entry is rejected.
                    switch (this.rotation)
                    {
                        case FieldRotation.TOP:
                            if (incoming == TargetRotation.RIGHT)   { return TargetRotation.DOWN; }
                            if (incoming == TargetRotation.UP)      { return TargetRotation.LEFT; }
                            return TargetRotation.INVALID_MOVEMENT;

                        case FieldRotation.RIGHT:
                            if (incoming == TargetRotation.RIGHT)   { return TargetRotation.UP; }
                            if (incoming == TargetRotation.DOWN)    { return TargetRotation.LEFT; }
                            return TargetRotation.INVALID_MOVEMENT;

                        case FieldRotation.DOWN:
                            if (incoming == TargetRotation.LEFT)    { return TargetRotation.UP; }
                            if (incoming == TargetRotation.DOWN)    { return TargetRotation.RIGHT; }
                            return TargetRotation.INVALID_MOVEMENT;

                        case FieldRotation.LEFT:
                            if (incoming == TargetRotation.UP)      { return TargetRotation.RIGHT; }
                            if (incoming == TargetRotation.LEFT)    { return TargetRotation.DOWN; }
                            return TargetRotation.INVALID_MOVEMENT;

                        default: break;
                    }
                    break;

                case FieldType.ARROW_CROSSING:
                    // A crossing passes any incoming value through as UNCHANGED, including
                    // UNCHANGED or INVALID_MOVEMENT given as input.
                    return TargetRotation.UNCHANGED;

                // The start tile ignores the incoming value and returns the direction of its own
                // facing, with TOP mapping to UP.
                case FieldType.START:
                    switch (this.rotation)
                    {
                        case FieldRotation.TOP      : return TargetRotation.UP; 
                        case FieldRotation.RIGHT    : return TargetRotation.RIGHT; 
                        case FieldRotation.LEFT     : return TargetRotation.LEFT; 
                        case FieldRotation.DOWN     : return TargetRotation.DOWN; 
                        default: break;
                    }
                    break;

                default: break;
            }
            // Reached by decorations, construction sites, unknown type codes and out-of-range
            // rotations on straight, curve or start tiles.
            return TargetRotation.INVALID_MOVEMENT;
        } 

        #endregion
    }
}
