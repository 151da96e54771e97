/*
 * Places a chest that arrives with a lightning strike and, once the strike has played, gives its
 * item to the player on contact. LoadContent must run before Update or Draw, since both index the
 * two animations it creates: the chest sprite at 0 and the lightning at 1. The shared
 * Controller.collectedItems list records the item, so a chest whose item is already held opens by
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace TTOG
{
    public class Chest
    {
        Vector2 position;
        Rectangle rectangle;
        Texture2D texture;
        List<Animation> animations;
        int itemIndex;

        public Chest(Vector2 Position, int ItemIndex)
        {
            itemIndex = ItemIndex;
            position = Position;
            // The touch area is 32 by 24, centred on the position. It is built before LoadContent
            // moves position down one pixel, so that shift only affects drawing and depth.
            rectangle = new Rectangle((int)position.X - 16, (int)position.Y - 12, 32, 24);
        }

        public void LoadContent(ContentManager Content)
        {
            texture = Content.Load<Texture2D>("Chest");
            animations = new List<Animation>();
            // Two 32x40 frames with speed 0. This animation is never updated, so only the
            // ImageIndex writes in Update change it: frame 0 before pickup, frame 1 after.
            animations.Add(new Animation(texture, new Vector2(16f, 32f), 32, 40, 64, 40, 0, false));
            // 352 / 32 gives 11 lightning frames, one step per 5 updates, clamped on frame 10
            // because it does not loop.
            animations.Add(new Animation(Content.Load<Texture2D>("Lightning"), new Vector2(16f, 116f), 32, 128, 352, 128, 5, false));
            position.Y += 1f;
        }

        public void Update(Guy Guy, Controller Control)
        {
            // The strike runs until frame 10, about 50 updates. Timer equal to 0 on frame 1 marks
            // the one call that stepped there, so thunder plays once.
            if (animations[1].ImageIndex < 10)
            {
                animations[1].Update(Control);
                if (animations[1].ImageIndex == 1 && animations[1].Timer == 0)
                    Controller.SoundDictionary["Thunder"].Play(Controller.sfxVolume / 2f, 0f, 0f);
            }
            else
            {
                // Opens the chest without a pickup when collectedItems already holds the item.
                if (Controller.collectedItems.Contains(itemIndex))
                    animations[0].ImageIndex = 1;
                if (animations[0].ImageIndex == 0)
                {
                    if (Guy.Rectangle.Intersects(rectangle))
                    {
                        // The index is recorded and the pickup sound plays for any value, but only
                        // the listed indices add a message. Items 10 and 15 also change health or
                        // Controller.danger.
                        Controller.collectedItems.Add(itemIndex);
                        animations[0].ImageIndex = 1;
                        if (itemIndex == 1)
                            Control.AddMessage("Found the Compass! Where does it lead?");
                        if (itemIndex == 3)
                            Control.AddMessage("Found the Heart of Darkness!");
                        if (itemIndex == 4)
                            Control.AddMessage("Found the Forest Sabre!");
                        if (itemIndex == 5)
                            Control.AddMessage("Found the Map!");
                        if (itemIndex == 6)
                            Control.AddMessage("Found the Hermes Shoes!");
                        if (itemIndex == 7)
                            Control.AddMessage("Found the Draught of Defense!");
                        if (itemIndex == 8)
                            Control.AddMessage("Found the Elixir of Strength!");
                        if (itemIndex == 9)
                            Control.AddMessage("Found the Potion of Reach!");
                        if (itemIndex == 10)
                        {
                            Control.AddMessage("Found the Lantern!");
                            Guy.Health += 2;
                        }
                        if (itemIndex == 11)
                            Control.AddMessage("Found Armour!");
                        if (itemIndex == 12)
                            Control.AddMessage("Found the Wand of Elysium!");
                        if (itemIndex == 13)
                            Control.AddMessage("Found the Halo of the Ouroboros.");
                        if (itemIndex == 14)
                            Control.AddMessage("Found the Bane of Wisps!");
                        if (itemIndex == 15)
                        {
                            Control.AddMessage("Found Gloom, the darkness approaches...");
                            Controller.danger += 10;
                        }
                        if (itemIndex == 16)
                            Control.AddMessage("Found the Wand of Tartarus!");
                        if (itemIndex == 17)
                            Control.AddMessage("Found the Wand of Gaia!");
                        if (itemIndex == 18)
                            Control.AddMessage("Found the Amulet of Sight!");
                        if (itemIndex == 19)
                            Control.AddMessage("Found the Crystal of Gaia!");
                        Controller.SoundDictionary["Pickup"].Play(Controller.sfxVolume , 0f, 0f);
                    }
                }
            }
        }

        public void Draw(SpriteBatch SpriteBatch, Controller Controller)
        {
            // The chest appears from lightning frame 5 onward, during the strike, and the
            // lightning stops drawing once it reaches frame 10.
            if (animations[1].ImageIndex < 10)
                animations[1].Draw(SpriteBatch, position, Color.White, 0f, 1f, Controller.GetDepth(position.Y), false, Controller);

            if (animations[1].ImageIndex > 4)
                animations[0].Draw(SpriteBatch, position, Color.White, 0f, 1f, Controller.GetDepth(position.Y), false, Controller);
        }
    }
}
