/*
 * These tests drive FieldArray through the Game of a shared GameDriver fixture. xUnit builds a new
 * class instance for every test, so each test starts from a freshly reset board. Straight roads
 * take all of the random draw, so every tile except START starts as a straight. A test sets the
 * tiles it needs with tile() and moves the car by passing inTile positions to getTargetRotation.
 * Every position below is worked out from the 9 x 6 grid of 64 px tiles.
 */
using Microsoft.Xna.Framework;
using Asphalt_Jungle;
using Xunit;

namespace AsphaltJungle.Tests
{
    /// <summary>
    /// The board's rules on a 9 x 6 grid of 64 px tiles from (154, 161); START is tile 31.
    /// </summary>
    public class BoardTests : IClassFixture<GameDriver>
    {
        private FieldArray board;

        /// <summary>
        /// The other three percentages keep their default of 0, so Random.Next(0, 100) always lands
        /// below 100 and gives ARROW_STRAIGHT; reset then puts the cursor and the car on tile 31.
        /// </summary>
        public BoardTests(GameDriver driver)
        {
            this.board = new FieldArray();
            this.board.Initialize(driver.Game);
            this.board.setStraightPercentageMax(100);
            this.board.reset(false);
        }

        /// <summary>
        /// Returns a point 20 px inside the tile's top-left corner; for tile 22 (column 4, row 2)
        /// that is (154 + 256 + 20, 161 + 128 + 20) = (430, 309).
        /// </summary>
        private static Vector2 inTile(int id)
        {
            return new Vector2(154 + (id % 9) * 64 + 20, 161 + (id / 9) * 64 + 20);
        }

        /// <summary>
        /// Returns the tile so a test can also set its bonus or deactivate it.
        /// </summary>
        private Field tile(int id, Field.FieldType type, Field.FieldRotation rotation)
        {
            // A random crossing's bonus would stay with the new type, and only a crossing takes
            // a new one, so it is cleared first.
            this.board.fieldArray[id].setBonusType(Field.BonusTypes.NOTHING);
            this.board.fieldArray[id].setFieldTypeAndRotation(type, rotation);
            return this.board.fieldArray[id];
        }

        [Fact]
        public void EnteringATileScoresTheTileLeftAndTheNewTileDecidesTheTurn()
        {
            // (430, 365) gives column floor(276 / 64) = 4 and row floor(204 / 64) = 3, so it lies
            // in tile 31, and the car is already counted as being there.
            Assert.Equal(Field.FieldType.START, this.board.fieldArray[31].getFieldType());
            Assert.Equal(31, this.board.findField(new Vector2(430, 365)));
            Assert.Equal(Field.TargetRotation.UNCHANGED, this.board.getTargetRotation(new Vector2(430, 365), Field.TargetRotation.UP));

            // Entering tile 22 scores START, which adds 0, and uses START up; a straight TOP lets
            // a car going UP carry on unchanged.
            tile(22, Field.FieldType.ARROW_STRAIGHT, Field.FieldRotation.TOP);
            Assert.Equal(Field.TargetRotation.UNCHANGED, this.board.getTargetRotation(inTile(22), Field.TargetRotation.UP));
            Assert.Equal(0, this.board.getPoints());
            Assert.True(this.board.fieldArray[31].hasBeenUsed);

            // A curve turned TOP sends a car coming up to the left; staying in it changes nothing.
            tile(13, Field.FieldType.ARROW_LEFTDOWN, Field.FieldRotation.TOP);
            // Leaving 22 adds its 50 points.
            Assert.Equal(Field.TargetRotation.LEFT, this.board.getTargetRotation(inTile(13), Field.TargetRotation.UP));
            Assert.Equal(50, this.board.getPoints());
            // 10 px to the left is still column floor(266 / 64) = 4, so the car stays in tile 13
            // and nothing is scored.
            Assert.Equal(Field.TargetRotation.UNCHANGED, this.board.getTargetRotation(inTile(13) + new Vector2(-10, 0), Field.TargetRotation.LEFT));
            Assert.Equal(50, this.board.getPoints());

            // The car enters crossing 12 going LEFT and passes straight on, while tile 13's 50
            // brings the total to 100.
            Field minus = tile(12, Field.FieldType.ARROW_CROSSING, Field.FieldRotation.TOP);
            minus.setBonusType(Field.BonusTypes.MINUS100);
            Assert.Equal(Field.TargetRotation.UNCHANGED, this.board.getTargetRotation(inTile(12), Field.TargetRotation.LEFT));
            // A straight road across the way, and a used tile, stop the car.
            tile(11, Field.FieldType.ARROW_STRAIGHT, Field.FieldRotation.TOP);
            // The expected sum reads as 50 for 22, 50 for 13, and 50 - 100 for the crossing, whose
            // MINUS100 bonus also raises the malus count.
            Assert.Equal(Field.TargetRotation.INVALID_MOVEMENT, this.board.getTargetRotation(inTile(11), Field.TargetRotation.LEFT));
            Assert.Equal(50 + 50 + (50 - 100), this.board.getPoints());
            Assert.Equal(1, this.board.getMalusCount());
            Assert.Equal(0, this.board.getBonusCount());
            // Even after INVALID_MOVEMENT the car's tile became 11, so driving back into the used
            // tile 12 scores 11's 50, for a total of 100.
            Assert.Equal(Field.TargetRotation.INVALID_MOVEMENT, this.board.getTargetRotation(inTile(12), Field.TargetRotation.RIGHT));
            Assert.Equal(100, this.board.getPoints());

            // A new level keeps the points and renews every tile; a reset starts from zero.
            this.board.nextLevel(false);
            Assert.Equal(100, this.board.getPoints());
            Assert.Equal(0, this.board.getMalusCount());
            Assert.False(this.board.fieldArray[12].hasBeenUsed);
            this.board.reset(false);
            Assert.Equal(0, this.board.getPoints());
        }

        [Fact]
        public void APositionOutsideTheGridIsABorderChangeToTheOppositeEdge()
        {
            // floor((150 - 161) / 64) = floor(-0.17) = -1, which is TOP and wraps to row 5; with
            // column 4 this gives 49. Casting to int instead of flooring would give row 0 and no
            // border change.
            Assert.Equal(45 + 4, this.board.findField(new Vector2(430, 150)));
            Assert.True(this.board.isBorderChange());
            Assert.Equal(FieldArray.BorderChangeType.TOP, this.board.borderChangeType);
            this.board.resetBorderChange();
            Assert.False(this.board.isBorderChange());

            // (550 - 161) / 64 = 6.08 gives row 6, which is DOWN and wraps to 4. The flag is still
            // set, and only the side is overwritten.
            Assert.Equal(4, this.board.findField(new Vector2(430, 550)));
            Assert.Equal(FieldArray.BorderChangeType.DOWN, this.board.borderChangeType);
            // Column floor(-4 / 64) = -1 wraps to 8 in row 3 (35); then (731 - 154) / 64 = 9.02
            // gives RIGHT, which wraps to column 0 (27).
            Assert.Equal(27 + 8, this.board.findField(new Vector2(150, 365)));
            Assert.Equal(FieldArray.BorderChangeType.LEFT, this.board.borderChangeType);
            Assert.Equal(27, this.board.findField(new Vector2(731, 365)));
            Assert.Equal(FieldArray.BorderChangeType.RIGHT, this.board.borderChangeType);
            this.board.resetBorderChange();

            // Column 575 / 64 = 8.98 and row 1 / 64 = 0.02 are both inside the grid, so this is
            // tile 8 and no flag is set.
            Assert.Equal(8, this.board.findField(new Vector2(729, 162)));
            Assert.False(this.board.isBorderChange());
            // getTargetRotation does not wrap the way findField does: outside the grid it answers
            // UNCHANGED and scores nothing.
            Assert.Equal(Field.TargetRotation.UNCHANGED, this.board.getTargetRotation(new Vector2(430, 150), Field.TargetRotation.UP));
            Assert.Equal(0, this.board.getPoints());
        }

        [Fact]
        public void OnlyTheStartTileTurnsBeforePlayAndAUsedTileNeverTurns()
        {
            // From tile 31 only three moves up and four moves left are possible, so ten of each
            // leave the cursor on tile 0.
            Field other = tile(0, Field.FieldType.ARROW_STRAIGHT, Field.FieldRotation.TOP);
            for (int i = 0; i < 10; i++) { this.board.moveUp(); this.board.moveLeft(); }

            // Play has not started, so START turns from TOP to LEFT while the tile under the
            // cursor stays as it is.
            Assert.True(this.board.rotateLeft());
            Assert.Equal(Field.FieldRotation.LEFT, this.board.fieldArray[31].getFieldRotation());
            Assert.Equal(Field.FieldRotation.TOP, other.getFieldRotation());

            this.board.startGamePlay();
            Assert.True(this.board.rotateLeft());
            Assert.Equal(Field.FieldRotation.LEFT, other.getFieldRotation());
            Assert.Equal(Field.FieldRotation.LEFT, this.board.fieldArray[31].getFieldRotation());

            // Deactivating marks the tile as used, so rotateLeft refuses and reports false.
            other.deactivate();
            Assert.False(this.board.rotateLeft());
            Assert.Equal(Field.FieldRotation.LEFT, other.getFieldRotation());

            // The cursor stops at the edge: one step right from the top-left corner is tile 1.
            tile(1, Field.FieldType.ARROW_STRAIGHT, Field.FieldRotation.TOP);
            this.board.moveRight();
            Assert.True(this.board.rotateLeft());
            Assert.Equal(Field.FieldRotation.LEFT, this.board.fieldArray[1].getFieldRotation());
        }

        [Fact]
        public void TypesFollowThePercentagesAndRefillRenewsOnlyUsedTiles()
        {
            // With decoration taking all 100, every tile except START is one of the three
            // decorations, and sand mode reaches all 54 tiles, START included.
            this.board.setStraightPercentageMax(0);
            this.board.setDecoPercentageMax(100);
            this.board.nextLevel(true);
            foreach (Field field in this.board.fieldArray)
            {
                Field.FieldType type = field.getFieldType();
                Assert.True(type == Field.FieldType.START || type == Field.FieldType.DECO_FOUNTAIN ||
                            type == Field.FieldType.DECO_PLAZA || type == Field.FieldType.CONSTRUCTION_SITE);
                Assert.True(field.isSandLevel());
            }
            Assert.Equal(Field.FieldType.START, this.board.fieldArray[31].getFieldType());

            // refillField renews only used tiles, START among them, so tiles 5 and 31 both become
            // crossings while the unused tile 6 stays a decoration.
            this.board.setDecoPercentageMax(0);
            this.board.setCrossingPercentageMax(100);
            this.board.fieldArray[5].deactivate();
            this.board.fieldArray[31].deactivate();
            this.board.refillField();

            Assert.False(this.board.fieldArray[5].hasBeenUsed);
            Assert.Equal(Field.FieldType.ARROW_CROSSING, this.board.fieldArray[5].getFieldType());
            Assert.Equal(Field.FieldType.ARROW_CROSSING, this.board.fieldArray[31].getFieldType());
            Assert.NotEqual(Field.FieldType.ARROW_CROSSING, this.board.fieldArray[6].getFieldType());
        }
    }
}
