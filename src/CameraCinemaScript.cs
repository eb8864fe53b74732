/*
 * Runs scripted camera shots around board units, with all state held in static fields. Start picks
 * a mode, stores the transform to anchor on and the one to look at, sets that mode's offsets,
 * field of view, near clip and shader values, and can turn on vignetting. Update is called once
 * per frame. It places the main camera relative to a stored reference pose, animates the offsets
 * for the current mode, and calls Stop when the mode's time runs out. Stop undoes the shot's
 * effects, then either snaps the field of view and near clip back or starts a timed blend that
 * InterpolateCamera carries out. Reset(fov, near) must store those restore values first, because
 * they default to -1.
 */
using UnityEngine;

public static class CameraCinemaScript {

    public enum CineMode {
        None=0,
        Traveling_Presentation_Right_Left,
        Traveling_Presentation_Bottom_Up,
        Equipe_Weapon,
        Attaque,
        AttaqueFromDistance,

        SurrenderToDestiny,
        SuperAttack,

        SuperAttackLanding
    }

    /// <summary>
    /// The shot that is currently running. While it is None, Update only advances a pending
    /// transition and returns false.
    /// </summary>
    public static CineMode CameraCinemaMode = CineMode.None;
    /// <summary>
    /// Seconds since Start. Update adds to it after placing the camera, and each mode's time limit
    /// is compared against it.
    /// </summary>
    public static float CameraCinemaModeCpt= 0;
    public static Transform CameraCinemaLinked = null;
    public static Transform CameraCinemaLookAt = null;

    /// <summary>
    /// Offsets and Euler rotations for the camera and for the look-at point. Start sets them for
    /// the chosen mode, and Update animates some of them during the shot.
    /// </summary>
    static Vector3 LinkOffset;
    static Vector3 LookOffset;
    static Vector3 LinkRotation;
    static Vector3 LookRotation;
    /// <summary>
    /// Roll in degrees, applied around the view axis after the camera has been aimed.
    /// </summary>
    static float ExtraZRotation;
    /// <summary>
    /// The latest pose, field of view and near clip written by Start and Update. InterpolateCamera
    /// blends away from these values.
    /// </summary>
    static Vector3 LastPosition;
    static Quaternion LastRotation;
    static float LastFOV;
    static float LastNearClipping;
    static bool VignettingActivated;
    static bool CameraSuperSkillActivated;

    /// <summary>
    /// When true, the reference pose is read again every frame so the camera follows the units.
    /// Otherwise it is captured once, on the first Update.
    /// </summary>
    static bool AlwaysCheckingReference;

    static float CopyFocalCam=-1f;
    static float CopyNear=-1f;
    /// <summary>
    /// Blend factor. Update increases it by dt times CameraTransitionSpeed while a transition is
    /// running.
    /// </summary>
    public static float CameraTransition = -1f;
    public static float CameraTransitionSpeed = 1f;
    /// <summary>
    /// -1 means no transition is running. Otherwise this is the progress from 0 toward 1, and the
    /// transition finishes once it reaches 0.999.
    /// </summary>
    public static float CameraTransitionInProgress = -1f;

    /// <summary>
    /// The pose of the anchor and look-at transforms that all offsets are measured from.
    /// </summary>
    static Vector3 ReferencePointLink;
    static Vector3 ReferencePointLook;
    static Quaternion ReferenceRotLink;
    static Quaternion ReferenceRotLook;
    static Quaternion SKyBoxRotation = Quaternion.identity;

    static bool DisableFlareLayer = false;
    
    /// <summary>
    /// Clears the shot but leaves vignetting, flare layer and shader values as they are. Stop calls
    /// this first and then restores those itself.
    /// </summary>
    public static void Reset() {
        CameraCinemaMode = CineMode.None;
        CameraCinemaLinked = CameraCinemaLookAt = null;
        ExtraZRotation = 0;
        CameraTransitionInProgress = -1f;
    }

    public static void Reset(float fov, float near) {
        CopyFocalCam = fov;
        CopyNear = near;

        Reset();
    }

    /// <summary>
    /// Single-unit shot: board unit cbi is both the anchor and the look-at target.
    /// </summary>
    public static void Start(int cbi, CineMode mode, float fov, bool active_vignetting=true, bool disable_flare_layer=false) {
        Transform unit = GameScript.BoardUnit[cbi].GameChara3D.transform;
        Start(unit, unit, mode, fov, active_vignetting, disable_flare_layer);
    }

    /// <summary>
    /// Anchors the camera on unit cbi1 and aims it at unit cbi2.
    /// </summary>
    public static void Start(int cbi1, int cbi2, CineMode mode, float fov, bool active_vignetting=true, bool disable_flare_layer=false) {
        Start(GameScript.BoardUnit[cbi1].GameChara3D.transform, GameScript.BoardUnit[cbi2].GameChara3D.transform, mode, fov, active_vignetting, disable_flare_layer);
    }

    public static void Start(Transform link, Transform lookat, CineMode mode, float fov, bool active_vignetting, bool disable_flare_layer) {
        // A running shot is never replaced. Calls are ignored until Stop or Reset sets the mode
        // back to None.
        if (CameraCinemaMode != CineMode.None) {
            return;
        }
        CameraCinemaMode = mode;
        CameraCinemaModeCpt = 0f;
        CameraCinemaLinked = link;
        CameraCinemaLookAt = lookat;
        CameraTransitionInProgress = -1;
        ExtraZRotation = 0f;
        AlwaysCheckingReference = false;

        VignettingActivated = active_vignetting;

        DisableFlareLayer = disable_flare_layer;
        // The component is looked up by its type name. DisableFlareLayer remembers that it was
        // turned off, so Stop can turn it back on.
        if (disable_flare_layer) {
            Behaviour flareLayer = (Behaviour)GameController.TheCamera.gameObject.GetComponent("FlareLayer");
            flareLayer.enabled = false;
        }

        CameraSuperSkillActivated = false;

        if (active_vignetting) {
            GameController.SetCameraVignetting(true, 3, 3);
            GameController.SetCameraVignettingBlur(2);
        }


        // This is set before the switch so that the LastFOV captured at the end holds this value.
        GameController.TheCamera.camera.fieldOfView = fov;

        switch(mode) {
            case CineMode.None:
                break;
            case CineMode.Traveling_Presentation_Right_Left:
                // Example with the unit at identity rotation: a 180 degree yaw turns LinkOffset
                // into (0.15, 1.5, -3), so the camera sits 3 units behind the unit and looks at
                // (-0.15, 1.4, 0) from it.
                LinkOffset = new Vector3(-0.15f, 1.5f, 3);
                LookOffset = new Vector3(-0.15f, 1.4f, 0f);
                LinkRotation = new Vector3(0f, 180f, 0f);
                LookRotation = new Vector3(0, 0f, 0f);
                ExtraZRotation = 10f;
                GameController.TheCamera.camera.nearClipPlane = 2.5f;

                // Set to 100 for the length of the shot. Stop restores both values from
                // GameScript.
                Shader.SetGlobalFloat("_MinimumY", 100);
                Shader.SetGlobalFloat("_MinimumY2", 100);

                break;
            case CineMode.Traveling_Presentation_Bottom_Up:
                LinkOffset = new Vector3(0f, 0.8f, 3);
                LookOffset = new Vector3(0f, 0.7f, 0f);
                LinkRotation = new Vector3(0f, 180f, 0f);
                LookRotation = new Vector3(0f, 180f, 0f);
                GameController.TheCamera.camera.nearClipPlane = 2.5f;

                Shader.SetGlobalFloat("_MinimumY", 100);
                Shader.SetGlobalFloat("_MinimumY2", 100);

                break;
            case CineMode.Equipe_Weapon:
                // While the unit only yaws, the camera's world height is unit.y +
                // (CameraIntroOffset.y - unit.y), which equals CameraIntroOffset.y.
                LinkOffset = new Vector3(0f, GameScript.CameraIntroOffset.y - CameraCinemaLinked.position.y, 6f);
                LookOffset = new Vector3(0f, 1.2f, 0f);
                LinkRotation = new Vector3(0f, 0, 0f);
                LookRotation = new Vector3(0, 0f, 0f);
                ExtraZRotation = 10f;
                break;
            case CineMode.Attaque:
                LinkOffset = new Vector3(0f, GameScript.CameraIntroOffset.y - CameraCinemaLinked.position.y, -10);
                LookOffset = new Vector3(0f, 1.5f, 0f);
                // The integer overload of Random.Range gives 0 to 179, so the yaw runs from -90 to
                // 89 degrees.
                LinkRotation = new Vector3(0f, Random.Range(0, 180) - 90, 0f);
                LookRotation = new Vector3(0, 0f, 0f);
                break;
            case CineMode.AttaqueFromDistance:
                LinkOffset = new Vector3(0f, 2.8f, -6.5f);
                LookOffset = new Vector3(0f, 1.5f, 0f);
                // Random yaw from -22 to 22 degrees, kept at least 10 degrees to either side.
                LinkRotation = new Vector3(0f, Random.Range(0, 45) - 22, 0f);
                // Example: a draw of 25 gives 3, which is raised to 10, and a draw of 17 gives -5,
                // which is pushed to -10.
                if (LinkRotation.y >= 0)
                    if (LinkRotation.y < 10)
                        LinkRotation.y = 10;
                if (LinkRotation.y < 0)
                    if (LinkRotation.y >= -10)
                        LinkRotation.y = -10;
                LookRotation = new Vector3(0, 0f, 0f);
                break;
            case CineMode.SurrenderToDestiny:
                LinkOffset = new Vector3(0f, 6f, -6f);
                LookOffset = new Vector3(0f, 0f, 0f);
                // Any whole-degree yaw from 0 to 359 around the unit.
                LinkRotation = new Vector3(0f, Random.Range(0, 360), 0f);
                LookRotation = new Vector3(0, 0f, 0f);
                break;
            case CineMode.SuperAttack:
                LinkOffset = new Vector3(-0.25f, 1.4f, 4);
                LookOffset = new Vector3(-0.25f, 1.8f, 0f);
                LinkRotation = new Vector3(0f, 180f, 0f);
                LookRotation = new Vector3(0, 0f, 0f);
                ExtraZRotation = 10f;

                Shader.SetGlobalFloat("_MinimumY", 100);
                Shader.SetGlobalFloat("_MinimumY2", 100);

                // The camera keeps following the unit while the shot orbits it, and the cut-scene
                // camera starts from this rotation.
                AlwaysCheckingReference = true;
                SKyBoxRotation = Quaternion.Euler(-20,345,0);
                break;
            case CineMode.SuperAttackLanding:
                LinkOffset = new Vector3(0, 0.5f, -3);
                LookOffset = new Vector3(0f, 0.5f, 0f);
                LinkRotation = new Vector3(0, 0, 0f);
                LookRotation = new Vector3(0, 0, 0f);
                ExtraZRotation = 0f;
                GameController.TheCamera.camera.nearClipPlane = 2.5f;

                Shader.SetGlobalFloat("_MinimumY", 100);
                Shader.SetGlobalFloat("_MinimumY2", 100);
                break;
        }
        // Captured after the switch so that the mode's near clip is included. These are the start
        // values for a later blend.
        LastFOV = GameController.TheCamera.camera.fieldOfView;
        LastNearClipping = GameController.TheCamera.camera.nearClipPlane;
    }

    public static void Stop(float speedtransition) {
        // Reset sets the mode to None, so the next Update returns false. It also sets
        // CameraTransitionInProgress to -1, which the else branch below overrides.
        Reset();
        if (VignettingActivated) {
            VignettingActivated = false;
            GameController.SetCameraVignetting(false, 3, 3);
        }

        if (DisableFlareLayer) {
            Behaviour flareLayer = (Behaviour)GameController.TheCamera.gameObject.GetComponent("FlareLayer");
            flareLayer.enabled = true;
            DisableFlareLayer = false;
        }

        if(CameraSuperSkillActivated) {
            GameController.SetCameraSuperSkill(false);
            CameraSuperSkillActivated = false;
        }

        Shader.SetGlobalFloat("_MinimumY", GameScript.CameraShaderClipperMinimumY);
        Shader.SetGlobalFloat("_MinimumY2", GameScript.CameraShaderClipperMinimumY2);

        // A non-positive speed restores the values at once. A speed of 0.4, for example, makes
        // CameraTransition reach 1 after 2.5 seconds of Update calls.
        if (speedtransition <= 0f) {
            GameController.TheCamera.camera.fieldOfView = CopyFocalCam;
            GameController.TheCamera.camera.nearClipPlane = CopyNear;
            
            CameraTransitionInProgress = -1f;
            CameraTransitionSpeed = 0;
        } else {
            CameraTransition = 0f;
            CameraTransitionInProgress = 0f;
            CameraTransitionSpeed = speedtransition;
        }
    }

    /// <summary>
    /// Each call moves the stored pose, field of view and near clip a fraction CameraTransition of
    /// the way toward their targets. Because CameraTransition keeps rising, the blend speeds up
    /// until it lands on the target.
    /// </summary>
    public static void InterpolateCamera(Vector3 dest, Quaternion q) {
        // Once progress reaches 0.999, every value is set exactly to its target and the transition
        // ends.
        if (CameraTransitionInProgress >= 0.999f) {
            CameraTransitionInProgress = -1f;
            GameController.TheCamera.transform.position = dest;
            GameController.TheCamera.transform.rotation = q;
            GameController.TheCamera.camera.fieldOfView = CopyFocalCam;
            GameController.TheCamera.camera.nearClipPlane = CopyNear;
            return;
        }

        GameController.TheCamera.transform.position = LastPosition= Vector3.Lerp(LastPosition, dest, Mathf.Clamp01(CameraTransition));
        // Rotation uses four times the factor, so it arrives fully once CameraTransition reaches
        // 0.25, for example.
        GameController.TheCamera.transform.rotation = LastRotation= Quaternion.Lerp(LastRotation, q, Mathf.Clamp01(CameraTransition*4));
        GameController.TheCamera.camera.fieldOfView = LastFOV= Mathf.Lerp(LastFOV, CopyFocalCam, Mathf.Clamp01(CameraTransition));
        GameController.TheCamera.camera.nearClipPlane = LastNearClipping= Mathf.Lerp(LastNearClipping, CopyNear, Mathf.Clamp01(CameraTransition));

        // With a factor of 0.5, progress goes 0, 0.5, 0.75, and keeps closing half of the
        // remaining gap on each call.
        CameraTransitionInProgress = Mathf.Lerp(CameraTransitionInProgress, 1f, Mathf.Clamp01(CameraTransition));
    }

    /// <summary>
    /// Returns true while a shot is running, including the frame on which it calls Stop.
    /// </summary>
    public static bool Update(float dt) {

        // Runs independently of the shot, so a blend that Stop started keeps advancing after the
        // mode is back to None.
        if (CameraTransitionInProgress >= 0f) {
            CameraTransition += dt * CameraTransitionSpeed;
        }

        if (CameraCinemaMode == CineMode.None) {
            return false;
        }
        // If the first dt is 0, the counter stays at 0 and the reference is captured again on the
        // next call.
        if (CameraCinemaModeCpt == 0f || AlwaysCheckingReference) {
            ReferencePointLink = CameraCinemaLinked.position;
            ReferencePointLook = CameraCinemaLookAt.position;
            
            ReferenceRotLink = CameraCinemaLinked.rotation;
            ReferenceRotLook = CameraCinemaLookAt.rotation;
        }

        // Camera position is the reference point plus the reference rotation applied to the
        // mode-rotated LinkOffset. The look-at point is built the same way from LookOffset.
        Vector3 rot = Quaternion.Euler(LinkRotation) * LinkOffset;
        rot = ReferenceRotLink * rot;
        Vector3 posi = ReferencePointLink +rot;
        Vector3 posl = Quaternion.Euler(LookRotation) * LookOffset;
        posl = ReferenceRotLook * posl;
        posl += ReferencePointLook;
        // The aim is computed before any shake is added, so shake moves the camera up and down
        // without turning it.
        GameController.TheCamera.transform.rotation = LastRotation = Quaternion.LookRotation(posl- posi) * Quaternion.Euler(0, 0, ExtraZRotation);

        if(GameScript.CameraShakeValue>0f) {
            // Vertical shake follows a cosine whose amplitude decays at CameraShakeSpeed per
            // second and is clamped at zero.
            posi.y += GameScript.CameraShakeValue * Mathf.Cos(GameScript.CameraShakeCpt);
            // CameraShakeCpt is passed to Mathf.Cos, which takes radians, and grows by 180 per
            // second.
            GameScript.CameraShakeCpt += 180f * dt;
            GameScript.CameraShakeValue -= dt * GameScript.CameraShakeSpeed;
            if(GameScript.CameraShakeValue < 0f) {
                GameScript.CameraShakeValue = 0f;
            }
        }

        GameController.TheCamera.transform.position = LastPosition = posi;

        CameraCinemaModeCpt += dt;

        switch (CameraCinemaMode) {
            case CineMode.None:
                break;
            case CineMode.Traveling_Presentation_Right_Left:
                // Slides the camera and the look-at point sideways together at 0.1 units per
                // second, then blends out after 3 seconds.
                LinkOffset.x += dt * 0.1f;
                LookOffset.x += dt * 0.1f;
                if(CameraCinemaModeCpt> 3f) {
                    Stop(0.4f);
                }
                break;
            case CineMode.Traveling_Presentation_Bottom_Up:
                // Rises at 0.4 units per second for 2 seconds, 0.8 units in total, then holds
                // until the 3 second mark.
                if (CameraCinemaModeCpt <= 2f) {
                    LinkOffset.y += dt * 0.4f;
                    LookOffset.y += dt * 0.4f;
                }
                if (CameraCinemaModeCpt > 3f) {
                    Stop(0.4f);
                }
                break;
            case CineMode.Equipe_Weapon:
                // Moves the camera 0.1 units per second along its offset axis and lowers the near
                // clip at the same rate for 3 seconds, then snaps back.
                if(CameraCinemaModeCpt <= 3f) {
                    LinkOffset.z -= dt*0.1f;
                    float cn = GameController.TheCamera.camera.nearClipPlane;
                    cn -= dt * 0.1f;
                    GameController.TheCamera.camera.nearClipPlane = LastNearClipping = cn;
                }
                if (CameraCinemaModeCpt > 3f) {
                    Stop(-1f);
                }

                break;
            case CineMode.Attaque:
                // Turns at 1 degree per second for 1.5 seconds, 1.5 degrees in total, and ends at
                // 2.5 seconds.
                if (CameraCinemaModeCpt <= 1.5f) {
                    LinkRotation.y += dt * 1f;
                }
                if (CameraCinemaModeCpt > 2.5f) {
                    Stop(-1f);
                }
                break;
            case CineMode.AttaqueFromDistance:
                if (CameraCinemaModeCpt <= 1.5f) {
                    LinkRotation.y += dt * 1f;
                }
                if (CameraCinemaModeCpt > 2.5f) {
                    Stop(-1f);
                }
                break;
            case CineMode.SurrenderToDestiny:
                // Climbs 1 unit per second, so the offset height goes from 6 to about 9 before the
                // shot ends.
                if (CameraCinemaModeCpt <= 3f) {
                    LinkOffset.y += dt * 1f;
                }
                if (CameraCinemaModeCpt > 3f) {
                    Stop(-1f);
                }
                break;
            // This mode and SuperAttackLanding have no time limit here. The shot lasts until Stop
            // or Reset is called from elsewhere.
            case CineMode.SuperAttack:
                LinkOffset.y -= dt * 0.25f;
                LookOffset.y-= dt * 0.25f;
                LinkRotation.y += 50f*dt;
                GameController.TheCameraCutScene.transform.rotation = SKyBoxRotation;
                // The yaw step is 4.5 times dt divided by GameController.TimeScale. For example,
                // dt 0.02 at TimeScale 0.5 gives 0.18 degrees.
                SKyBoxRotation = Quaternion.Euler(0, 4.5f * (dt/GameController.TimeScale), 0) * SKyBoxRotation;
                break;
            case CineMode.SuperAttackLanding:
                break;
        }
        return true;
    }
}
