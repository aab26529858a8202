/*
 * Drives one player's avatar. Update reloads the body when needed, moves it along its facing over
 * a height map, holds it behind a closed gate, tests it against cattle and hedges, and advances an
 * idle or run animation. Draw renders whichever animation Update last chose. LoadAvatar tries the
 * gamer's or a remote description and falls back to a random body after a timeout, retrying each
 * frame while Renderer stays null. A cattle hit sets liveLost and starts three time units of
 * invulnerability, during which the blink flag hides the avatar every other 0.3 period.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using CustomAvatarAnimation;

namespace RENRERA
{
    class Avatar
    {
        public AvatarDescription Description;
        public AvatarRenderer Renderer;
        public AvatarAnimation Animation;
        /// <summary>
        /// True from the first load attempt until a renderer exists; while true, lastLoadTime keeps
        /// that first attempt's time for the fallback timeouts.
        /// </summary>
        public bool loading;
        public float lastLoadTime;
        /// <summary>
        /// Name given to the previous Update or PreLoad; a different name next time forces a
        /// reload.
        /// </summary>
        public string lastAvatarName;

        public Vector3 Position;
        public Vector3 lastPosition;
        public Vector3 Rotation;
        public float Scale;

        public Matrix FacingMatrix;
        public BoundingBox BoundingBox;

        public InstancedModel dummyModel;
        public Matrix[] dummyModelTransform;

        public CustomAvatarAnimationPlayer customAnimationRun;
        /// <summary>
        /// 1 draws idle, 2 draws run; it starts at 0, so nothing is drawn until Update picks one
        /// with a loaded renderer and controlAvatar set.
        /// </summary>
        public float animationDrawSelect;

        List<Matrix> bonesWorldSpace;

        public bool liveLost;
        public bool invulnerable;
        /// <summary>
        /// Time the last cattle hit began invulnerability.
        /// </summary>
        public float invulnerableTime;

        public bool blink;
        public float blinkTime;


        public Avatar(CustomAvatarAnimationData animationDataRun)
        {
            // load animations
            Animation = new AvatarAnimation(AvatarAnimationPreset.Idle);
            lastLoadTime = 0;
            Position = new Vector3(50,0,-250);
            lastPosition = Position;
            Rotation = new Vector3(0, 0, 0);
            Scale = 25;

            FacingMatrix = Matrix.CreateRotationY(Rotation.Y);
            customAnimationRun = new CustomAvatarAnimationPlayer(animationDataRun.Name, animationDataRun.Length, animationDataRun.Keyframes);


            // pre allocate matrix array
            bonesWorldSpace = new List<Matrix>(AvatarRenderer.BoneCount);
            // The bone conversions assign by index up to AvatarRenderer.BoneCount, and a List
            // indexer cannot add entries, so the slots must exist first.
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
                bonesWorldSpace.Add(Matrix.Identity);

            liveLost = false;
            invulnerable = false;
        }

        /// <summary>
        /// totalTime is the clock for every timer below; direction is the yaw passed to
        /// CreateRotationY, so it is in radians.
        /// </summary>
        public void Update(GameTime gameTime, float totalTime, SignedInGamer gamer, 
                            string gamerName, bool controlAvatar, HeightMapInfo heightMapInfo, 
                            float direction, float movementChange, List<Vector3> hedgePositions, bool gateOpen, List<Vector3> bovinePositions, 
                            bool remoteAvatar, AvatarDescription remoteAvatarDescription)
        {
            // load avatar body model
            if (!(Renderer != null && (gamerName == lastAvatarName || (gamerName == "Guest" && lastAvatarName == "Gamepad Disconnected") || (gamerName == "Gamepad Disconnected" && lastAvatarName == "Guest"))))
            {
                // Runs when there is no renderer or the gamer name changed; switching between
                // Guest and Gamepad Disconnected counts as no change.
                LoadAvatar(totalTime, gamer, remoteAvatar, remoteAvatarDescription);
            }

            // control rotation of avatar
            Rotation.Y = direction;

            // movement
            FacingMatrix = Matrix.CreateRotationY(Rotation.Y);

            // Steps 2 units per unit of movementChange along rotated +Z: direction 0 and
            // movementChange 1 add 2 to Z, direction π/2 adds 2 to X instead.
            Position += Vector3.Transform(new Vector3(0, 0, 2) * movementChange, FacingMatrix);

            // Off the height map Y is left unchanged.
            if (heightMapInfo.IsOnHeightmap(Position))
            {
                Position.Y = heightMapInfo.GetHeight(Position);
            }

            // close gate
            if (gateOpen == false)
            {
                // While the gate is closed X is capped at 1165, whatever the movement.
                if (Position.X > 1165)
                    Position.X = 1165;
            }


            // A 10 by 10 box, 50 tall, standing on Position; it is built before any hedge rollback
            // and not rebuilt afterwards in this call.
            BoundingBox.Min = new Vector3(-5, 0, -5) + Position;
            BoundingBox.Max = new Vector3(5, 50, 5) + Position;

            if (remoteAvatar == false)
            {
                // Only the local avatar can be hit. Several cattle touching in one frame count
                // once, because the first hit sets invulnerable. liveLost is never cleared in this
                // class.
                for (int i = 0; i < bovinePositions.Count; i++)
                {
                    BoundingBox bovineBoundingBox;

                    bovineBoundingBox.Min = new Vector3(-15, 0, -12) + bovinePositions[i];
                    bovineBoundingBox.Max = new Vector3(15, 10, 5) + bovinePositions[i];

                    if ((BoundingBox.Intersects(bovineBoundingBox)) && (invulnerable == false))
                    {
                        liveLost = true;
                        invulnerable = true;
                        invulnerableTime = totalTime;
                    }
                }
            }

            // end invulnerable time
            if ((invulnerable == true) && (totalTime > invulnerableTime + 3))
            {
                // A hit this frame sets invulnerableTime to totalTime, so this fails on that
                // frame; a hit at 12.0 ends on the first update after 15.0.
                invulnerable = false;
            }

            // blink during invulnerable time
            if (totalTime > blinkTime + 0.3f)
            {
                // Toggles every 0.3 whether or not the avatar is invulnerable; Draw only consults
                // it while invulnerable.
                blinkTime = totalTime;
                blink = !blink;
            }

            // test hedge collision
            for (int i = 0; i < hedgePositions.Count; i++)
            {
                BoundingBox hedgeBoundingBox;

                hedgeBoundingBox.Min = new Vector3(-5, 0,-5) + hedgePositions[i];
                hedgeBoundingBox.Max = new Vector3(5, 10, 5) + hedgePositions[i];

                if (BoundingBox.Intersects(hedgeBoundingBox))
                {
                    // Undoes the whole move, including height and gate clamping, so any hedge
                    // contact means no movement this frame; cattle were already tested at the
                    // unrolled position.
                    Position = lastPosition;
                }
            }

            // Recorded after any rollback, so the next rollback returns to this frame's final
            // position.
            lastPosition = Position;

            // Update the animation
            if (Renderer != null && Renderer.IsLoaded)
            {
                // With controlAvatar false neither animation advances and animationDrawSelect
                // keeps its old value.
                if (controlAvatar)
                {
                        // A negative movementChange matches neither branch, so the previous choice
                        // and pose stay.
                        if (movementChange == 0)
                        {
                            animationDrawSelect = 1f;
                            Animation.Update(gameTime.ElapsedGameTime, true);
                        }

                        // play run animation
                        if (movementChange > 0)
                        {
                            animationDrawSelect = 2f;
                            // Run speed follows movementChange with a floor of 0.5, times 1.5: a
                            // 16.67 ms frame at 1 advances 25 ms, at 0.2 the floor gives 12.5 ms.
                            var elapsedTime = gameTime.ElapsedGameTime.TotalMilliseconds * MathHelper.Max(movementChange, 0.5f) * 1.5f;
                            customAnimationRun.Update(TimeSpan.FromMilliseconds(elapsedTime), true);
                        }
                    }
            }

            lastAvatarName = gamerName;
        }

        /// <summary>
        /// Only the load test and load step of Update, so a body can start loading before the
        /// avatar moves or draws.
        /// </summary>
        public void PreLoad(float totalTime, SignedInGamer gamer, string gamerName, bool remoteAvatar, AvatarDescription remoteAvatarDescription)
        {
            // load avatar body model
            if (!(Renderer != null && (gamerName == lastAvatarName || (gamerName == "Guest" && lastAvatarName == "Gamepad Disconnected") || (gamerName == "Gamepad Disconnected" && lastAvatarName == "Guest"))))
            {
                LoadAvatar(totalTime, gamer, remoteAvatar, remoteAvatarDescription);
            }

            lastAvatarName = gamerName;
        }

        public void Draw(Matrix viewMatrix, Matrix projectionMatrix)
        {
            if (Renderer != null)
            {
                // Yaw is turned a further 180 degrees from Rotation.Y, then uniformly scaled and
                // placed at Position.
                Renderer.World = Matrix.CreateFromYawPitchRoll(Rotation.Y+ MathHelper.ToRadians(180), Rotation.X, Rotation.Z) * Matrix.CreateScale(Scale) * Matrix.CreateTranslation(Position);
                Renderer.View = viewMatrix;
                Renderer.Projection = projectionMatrix;

                if (Renderer.IsLoaded)
                {
                    // Always drawn when not invulnerable; while invulnerable, only during periods
                    // where blink is true.
                    if ((invulnerable == false) || ((invulnerable == true) && (blink == true)))
                    {
                        if (animationDrawSelect == 1)
                        {
                            Renderer.Draw(Animation.BoneTransforms, Animation.Expression);
                            BonesToWorldSpace(Renderer, Animation, bonesWorldSpace);
                        }
                        else if (animationDrawSelect == 2)
                        {
                            // The run pose is paired with the idle Animation's Expression for the
                            // face.
                            Renderer.Draw(customAnimationRun.BoneTransforms, Animation.Expression);
                            CustomBonesToWorldSpace(Renderer, customAnimationRun, bonesWorldSpace);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts bone transforms from skeleton mesh space into world space.
        /// </summary>
        static void BonesToWorldSpace(AvatarRenderer renderer, AvatarAnimation animation,
                                      List<Matrix> boneToUpdate)
        {
           
                var bindPose = renderer.BindPose;
                var boneTransforms = animation.BoneTransforms;
                var parentBones = renderer.ParentBones;

                for (int i = 0; i < AvatarRenderer.BoneCount; i++)
                {
                    // Parent -1 marks a root, attached to the renderer's world matrix; other
                    // parents are read as already computed this pass, so each parent index must be
                    // below its child's.
                    var parentTransform = parentBones[i] != -1 ? boneToUpdate[parentBones[i]] :
                                                                renderer.World;

                    // Row-vector order: animated transform first, then bind pose, then the
                    // parent's world matrix.
                    boneToUpdate[i] = Matrix.Multiply(Matrix.Multiply(boneTransforms[i],bindPose[i]), parentTransform);
                }

        }

        /// <summary>
        /// Same conversion as BonesToWorldSpace, reading bones from the custom run player.
        /// </summary>
        static void CustomBonesToWorldSpace(AvatarRenderer renderer, CustomAvatarAnimationPlayer customAnimation,
                                      List<Matrix> boneToUpdate)
        {

            var bindPose = renderer.BindPose;
            var boneTransforms = customAnimation.BoneTransforms;
            var parentBones = renderer.ParentBones;

            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
            {
                var parentTransform = parentBones[i] != -1 ? boneToUpdate[parentBones[i]] :
                                                            renderer.World;

                boneToUpdate[i] = Matrix.Multiply(Matrix.Multiply(boneTransforms[i], bindPose[i]), parentTransform);
            }

        }


        private void LoadAvatar(float totalTime, SignedInGamer gamer, bool remoteAvatar, AvatarDescription avatarDescription)
        {
            if (!loading)
            {
                loading = true;
                lastLoadTime = totalTime;
            }


            if (remoteAvatar == false)
            {
                // A failed try leaves Renderer null, so the caller's load test stays true and the
                // next frame retries.
                bool userAvatarLoadComplete = TryToLoadUserAvatar(gamer);
                if (!userAvatarLoadComplete)
                {
                    // No local gamer for more than 3 units since the first attempt gives a random
                    // body; remote avatars wait 10.
                    if ((totalTime - lastLoadTime) > 3)
                        LoadRandomAvatar();
                }
            }

            if (remoteAvatar == true)
            {
                bool remoteAvatarLoadComplete = TryToLoadRemoteAvatar(avatarDescription);
                if (!remoteAvatarLoadComplete)
                {
                    if ((totalTime - lastLoadTime) > 10)
                        LoadRandomAvatar();
                }
            }
            
        }

        /// <summary>
        /// True for any non-null gamer, an invalid description getting a random body; false only
        /// with no gamer.
        /// </summary>
        bool TryToLoadUserAvatar(SignedInGamer gamer)
        {
            // clean up previous Avatar
            UnloadAvatar();

            // request the preview from the user if they are signed in
            if (gamer != null)
            {
                Description = gamer.Avatar;

                if (Description.IsValid)
                {
                    Renderer = new AvatarRenderer(Description);
                    loading = false;
                }
                else
                {
                    LoadRandomAvatar();
                }
                loading = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only for a non-null, valid description; otherwise the renderer stays unloaded.
        /// </summary>
        private bool TryToLoadRemoteAvatar(AvatarDescription avatarDescription)
        {
            // clean up previous Avatar
            UnloadAvatar();

            if (avatarDescription != null)
            {
                Description = avatarDescription;

                if (Description.IsValid)
                {
                    Renderer = new AvatarRenderer(Description);
                    loading = false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Always leaves a renderer in place, which ends the retry loop.
        /// </summary>
        void LoadRandomAvatar()
        {
            // clean up previous Avatar
            UnloadAvatar();

            // random avatar
            Description = AvatarDescription.CreateRandom();
            Renderer = new AvatarRenderer(Description);
            loading = false;
        }


        /// <summary>
        /// Does nothing when there is no renderer.
        /// </summary>
        private void UnloadAvatar()
        {
            if (Renderer != null)
            {
                Renderer.Dispose();
                Renderer = null;
            }
        }
    }
}
