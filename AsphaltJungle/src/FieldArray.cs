using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Asphalt_Jungle
{
    /// <summary>
    /// The board: a grid of square tiles below the level's score boxes, with the START tile in its
    /// middle, a cursor the player moves and turns tiles with, and the points of the tiles the car
    /// has passed.
    /// </summary>
    public class FieldArray
    {
        public enum BorderChangeType { TOP, LEFT, RIGHT, DOWN }

        /// <summary>
        /// The side the car left the grid by, valid while isBorderChange is true.
        /// </summary>
        public BorderChangeType borderChangeType;

        /// <summary>
        /// The tiles row by row: index = row * nrOfColumns + column.
        /// </summary>
        public List<Field> fieldArray;

        private Game myGame;

        private static int fieldSize = 64;
        private static int nrOfColumns = 9;
        private static int nrOfRows = 6;
        private static int fieldOriginX = 154;
        private static int fieldOriginY = 161;
        /// <summary>
        /// Column 4, row 3: the tile that holds the car's start point (430, 365).
        /// </summary>
        private static int startFieldId = 3 * nrOfColumns + 4;

        private int curvePercentageMax;
        private int straightPercentageMax;
        private int crossingPercentageMax;
        private int decoPercentageMax;

        private int points;
        private int bonusCount;
        private int malusCount;

        private int cursorFieldId;
        /// <summary>
        /// The tile the car was in when last asked; a different tile means the car has entered it.
        /// </summary>
        private int carFieldId;
        private bool gamePlayStarted;
        private bool borderChange;

        private bool pause;
        private bool fastForward;
        private bool isPlayingWithKeyboard;

        private Random random = new Random();
        private Texture2D cursorTextureX;
        private Texture2D cursorTextureY;
        private Color cursorColor = Color.Yellow;

        private bool isInitialized;

        #region Public Methods

        /// <summary>
        /// Places the tiles and builds the cursor frame's bars. Repeat calls return at once.
        /// </summary>
        public void Initialize(Game g)
        {
            if (this.isInitialized == true) { return; }
            this.isInitialized = true;

            this.myGame = g;

            this.fieldArray = new List<Field>();
            for (int i = 0; i < nrOfColumns * nrOfRows; i++)
            {
                Field field = new Field();
                field.Initialize(this.myGame);
                field.setPosition(fieldOriginX + (i % nrOfColumns) * fieldSize, fieldOriginY + (i / nrOfColumns) * fieldSize);
                this.fieldArray.Add(field);
            }

            // White bars that Draw tints, built the way ALTANIA_SafeArea builds its frame.
            this.cursorTextureX = new Texture2D(this.myGame.GraphicsDevice, fieldSize, 4);
            Color[] colors = new Color[this.cursorTextureX.Width * this.cursorTextureX.Height];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = Color.White;
            }
            this.cursorTextureX.SetData(colors);

            this.cursorTextureY = new Texture2D(this.myGame.GraphicsDevice, 4, fieldSize);
            this.cursorTextureY.SetData(colors);
        }

        /// <summary>
        /// Starts a run: the points go back to 0 and a new board is made.
        /// </summary>
        public void reset(bool sandLevel)
        {
            this.points = 0;
            this.nextLevel(sandLevel);
        }

        /// <summary>
        /// Makes a new board and keeps the points: every tile but START gets a random type and
        /// rotation, the cursor and the car go to START, and play waits for startGamePlay.
        /// </summary>
        public void nextLevel(bool sandLevel)
        {
            for (int i = 0; i < this.fieldArray.Count; i++)
            {
                Field field = this.fieldArray[i];
                field.activate();
                field.setSandLevelMode(sandLevel);
                if (i == startFieldId)
                {
                    field.setBonusType(Field.BonusTypes.NOTHING);
                    field.setFieldTypeAndRotation(Field.FieldType.START, Field.FieldRotation.TOP);
                }
                else
                {
                    this.setRandomField(field);
                }
            }

            this.bonusCount = 0;
            this.malusCount = 0;
            this.cursorFieldId = startFieldId;
            this.carFieldId = startFieldId;
            this.gamePlayStarted = false;
            this.borderChange = false;
        }

        public void startGamePlay()
        {
            this.gamePlayStarted = true;
        }

        /// <summary>
        /// Every used tile gets a new random type and rotation and can be driven again.
        /// </summary>
        public void refillField()
        {
            for (int i = 0; i < this.fieldArray.Count; i++)
            {
                if (this.fieldArray[i].hasBeenUsed == true)
                {
                    this.setRandomField(this.fieldArray[i]);
                    this.fieldArray[i].activate();
                }
            }
        }

        public void setCurvePercentageMax(int p)
        {
            this.curvePercentageMax = p;
        }

        public void setStraightPercentageMax(int p)
        {
            this.straightPercentageMax = p;
        }

        public void setCrossingPercentageMax(int p)
        {
            this.crossingPercentageMax = p;
        }

        public void setDecoPercentageMax(int p)
        {
            this.decoPercentageMax = p;
        }

        public void setPause(bool p)
        {
            this.pause = p;
        }

        public void setFastForward(bool b)
        {
            this.fastForward = b;
        }

        public void setIsPlayingWithKeyboard(bool b)
        {
            this.isPlayingWithKeyboard = b;
        }

        /// <summary>
        /// The cursor moves one tile and stops at the grid's edge.
        /// </summary>
        public void moveUp()
        {
            if (this.cursorFieldId >= nrOfColumns) { this.cursorFieldId -= nrOfColumns; }
        }

        public void moveDown()
        {
            if (this.cursorFieldId < nrOfColumns * (nrOfRows - 1)) { this.cursorFieldId += nrOfColumns; }
        }

        public void moveLeft()
        {
            if (this.cursorFieldId % nrOfColumns > 0) { this.cursorFieldId--; }
        }

        public void moveRight()
        {
            if (this.cursorFieldId % nrOfColumns < nrOfColumns - 1) { this.cursorFieldId++; }
        }

        /// <summary>
        /// Before play starts only the START tile turns, wherever the cursor is. After that the
        /// tile under the cursor turns, unless it has been used: then nothing turns and the answer
        /// is false.
        /// </summary>
        public bool rotateLeft()
        {
            if (this.gamePlayStarted == false)
            {
                this.fieldArray[startFieldId].rotateLeft();
                return true;
            }

            if (this.fieldArray[this.cursorFieldId].hasBeenUsed == true)
            {
                return false;
            }
            this.fieldArray[this.cursorFieldId].rotateLeft();
            return true;
        }

        /// <summary>
        /// Returns the index of the tile at the position. A position outside the grid is a border
        /// change: it is recorded with the side that was left, and the tile at the opposite edge in
        /// the same column or row is returned.
        /// </summary>
        public int findField(Vector2 position)
        {
            int column = (int)Math.Floor((position.X - fieldOriginX) / fieldSize);
            int row = (int)Math.Floor((position.Y - fieldOriginY) / fieldSize);

            if (row < 0)
            {
                this.recordBorderChange(BorderChangeType.TOP);
                row = nrOfRows - 1;
            }
            else if (row >= nrOfRows)
            {
                this.recordBorderChange(BorderChangeType.DOWN);
                row = 0;
            }
            if (column < 0)
            {
                this.recordBorderChange(BorderChangeType.LEFT);
                column = nrOfColumns - 1;
            }
            else if (column >= nrOfColumns)
            {
                this.recordBorderChange(BorderChangeType.RIGHT);
                column = 0;
            }
            return row * nrOfColumns + column;
        }

        public bool isBorderChange()
        {
            return this.borderChange;
        }

        public void resetBorderChange()
        {
            this.borderChange = false;
        }

        public int getFieldSize()
        {
            return fieldSize;
        }

        /// <summary>
        /// UNCHANGED while the car stays in its tile or is outside the grid. When it has entered
        /// another tile, the tile it left is scored and used up, and the new tile decides the turn
        /// (INVALID_MOVEMENT for a used or wrong tile).
        /// </summary>
        public Field.TargetRotation getTargetRotation(Vector2 carPosition, Field.TargetRotation incoming)
        {
            float column = (carPosition.X - fieldOriginX) / fieldSize;
            float row = (carPosition.Y - fieldOriginY) / fieldSize;
            if (column < 0 || row < 0 || column >= nrOfColumns || row >= nrOfRows)
            {
                return Field.TargetRotation.UNCHANGED;
            }

            int id = (int)row * nrOfColumns + (int)column;
            if (id == this.carFieldId)
            {
                return Field.TargetRotation.UNCHANGED;
            }

            Field leftField = this.fieldArray[this.carFieldId];
            this.points += leftField.getPoints();
            switch (leftField.getBonusType())
            {
                case Field.BonusTypes.PLUS_100:
                case Field.BonusTypes.PLUS_250:
                    this.bonusCount++;
                    break;
                case Field.BonusTypes.MINUS100:
                case Field.BonusTypes.MINUS250:
                    this.malusCount++;
                    break;
            }
            leftField.deactivate();

            this.carFieldId = id;
            return this.fieldArray[id].getTargetRotation(incoming);
        }

        public int getPoints()
        {
            return this.points;
        }

        public int getBonusCount()
        {
            return this.bonusCount;
        }

        public int getMalusCount()
        {
            return this.malusCount;
        }

        /// <summary>
        /// Tiles animate only while the game is not paused.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (this.pause == true) { return; }

            for (int i = 0; i < this.fieldArray.Count; i++)
            {
                this.fieldArray[i].Update(gameTime);
            }
        }

        /// <summary>
        /// Draws every tile, then the frame around the cursor's tile. Must not be called inside
        /// another Begin/End, since each tile opens its own batch.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < this.fieldArray.Count; i++)
            {
                this.fieldArray[i].Draw(spriteBatch);
            }

            Vector2 cursorPos = this.fieldArray[this.cursorFieldId].getPosition();
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(this.cursorTextureX, cursorPos, this.cursorColor);
            spriteBatch.Draw(this.cursorTextureY, cursorPos, this.cursorColor);
            spriteBatch.Draw(this.cursorTextureX, cursorPos + new Vector2(0, fieldSize - 4), this.cursorColor);
            spriteBatch.Draw(this.cursorTextureY, cursorPos + new Vector2(fieldSize - 4, 0), this.cursorColor);
            spriteBatch.End();
        }

        #endregion

        #region Private Methods

        private void recordBorderChange(BorderChangeType type)
        {
            this.borderChange = true;
            this.borderChangeType = type;
        }

        /// <summary>
        /// Draws the type from the four percentages: decoration, then crossing, then straight, and
        /// the rest of their sum is curve. A crossing gets a random bonus. The bonus is cleared
        /// first, because a tile keeps its bonus through a change of type.
        /// </summary>
        private void setRandomField(Field field)
        {
            field.setBonusType(Field.BonusTypes.NOTHING);

            int r = this.random.Next(0, this.decoPercentageMax + this.crossingPercentageMax + this.straightPercentageMax + this.curvePercentageMax);
            Field.FieldType type;
            if (r < this.decoPercentageMax)
            {
                Field.FieldType[] decorations = { Field.FieldType.DECO_FOUNTAIN, Field.FieldType.DECO_PLAZA, Field.FieldType.CONSTRUCTION_SITE };
                type = decorations[this.random.Next(0, decorations.Length)];
            }
            else if (r < this.decoPercentageMax + this.crossingPercentageMax)
            {
                type = Field.FieldType.ARROW_CROSSING;
            }
            else if (r < this.decoPercentageMax + this.crossingPercentageMax + this.straightPercentageMax)
            {
                type = Field.FieldType.ARROW_STRAIGHT;
            }
            else
            {
                type = Field.FieldType.ARROW_LEFTDOWN;
            }

            field.setFieldTypeAndRotation(type, (Field.FieldRotation)this.random.Next(0, field.getAvailableNrOfRotations()));
            if (type == Field.FieldType.ARROW_CROSSING)
            {
                field.setBonusType((Field.BonusTypes)this.random.Next(0, 5));
            }
        }

        #endregion
    }
}
