/*
 * Drives a particle effect and a scrolling mesh texture whose strength follows a hit-quality
 * state. SetYuParticlelevel picks a preset and passes it to SetYuParticle. That method writes
 * emission, force, rotation, speed, pivot and velocity through module handles cached in Awake. It
 * also sets the mesh glow alpha and the scroll speed that Update applies each frame.
 */
using UnityEngine;

public class YuParticle : MonoBehaviour {
    public GameObject ParticleSystemObj;
    ParticleSystem YuParticleSystem;
    ParticleSystemRenderer particleRenderer;
    /// <summary>
    /// Particle module structs are handles into the system, so writes through these cached copies
    /// still change the live particle system.
    /// </summary>
    ParticleSystem.EmissionModule emission;
    ParticleSystem.ForceOverLifetimeModule forceOverLifetime;
    ParticleSystem.MainModule _mainstart;
    ParticleSystem.VelocityOverLifetimeModule velocity;

    public MeshRenderer mesh;
    float width;
    float height;
    float speed;

    float _TextureOffset = -100;
    void Awake() {
        YuParticleSystem = ParticleSystemObj.GetComponent<ParticleSystem>();
        particleRenderer = ParticleSystemObj.GetComponent<ParticleSystemRenderer>();
        emission = YuParticleSystem.emission;
        forceOverLifetime = YuParticleSystem.forceOverLifetime;
        _mainstart = YuParticleSystem.main;
        velocity = YuParticleSystem.velocityOverLifetime;
    }
    void Update() {
        // The offset climbs by speed units per second and wraps from 100 back to -100. With speed
        // 0.3, one full sweep takes about 667 seconds.
        _TextureOffset += Time.deltaTime * speed;
        if (_TextureOffset >= 100) {
            _TextureOffset = -100;
        }
        mesh.material.SetTextureOffset("_MainTex", new Vector2(_TextureOffset, 0));
    }


    public void SetYuParticlelevel(int _state) {
        // States 1 to 5 rise in emission rate, force, speed and glow, and case 1 zeroes force,
        // velocity and scroll speed. State 6 deactivates the object, and any other value keeps the
        // previous settings. Play runs in every case.
        switch (_state) {
            case 1://MISS
                SetYuParticle(10, Vector3.zero, 0, 20, 10, Vector3.zero, Vector3.zero, 0, 0);
                break;
            case 2://BAD
                SetYuParticle(20, new Vector3(-17, 2.3f, 6.5f), 5, 29, 13, new Vector3(0, 0, 0.1f), new Vector3(-3.3f, -3.3f, 18), 0.2f, 0.3f);
                break;
            case 3:
                SetYuParticle(50, new Vector3(-58, 6.17f, 17.5f), 15, 50, 25, new Vector3(0, 0, 0.6f), new Vector3(-9, -9, 48), 0.3f, 0.4f);
                break;
            case 4:
                SetYuParticle(110, new Vector3(-97, 6.17f, 25.6f), 20, 74, 51, new Vector3(0, 0, 1.6f), new Vector3(-9, -9, 48), 0.4f, 0.5f);
                break;
            case 5:
                SetYuParticle(150, new Vector3(-118, 6.17f, 71.5f), 25, 88, 65, new Vector3(0, 0, 2.2f), new Vector3(-9, -9, 48), 0.5f, 0.6f);
                break;
            case 6:
                gameObject.SetActive(false);
                break;
            default:
                
                break;
        }
        YuParticleSystem.Play();
        
    }


    void SetYuParticle(float _rateOverTime, Vector3 _forceOverLifetime, float _startRotation, float _startmainSpeed, float _startspeed, Vector3 _pivot, Vector3 _velocity, float ColorA, float TextureOffsetspeed) {
        emission.rateOverTime = _rateOverTime;
        forceOverLifetime.x = _forceOverLifetime.x;
        forceOverLifetime.y = _forceOverLifetime.y;
        forceOverLifetime.z = _forceOverLifetime.z;
        // Converts degrees to radians, because startRotation takes radians: 15 becomes about
        // 0.262.
        _mainstart.startRotation = (0.01745329f) * _startRotation;
        _mainstart.startSpeed = _startmainSpeed;
        particleRenderer.pivot = _pivot;
        velocity.x = _velocity.x;
        velocity.y = _velocity.y;
        velocity.z = _velocity.z;
        mesh.material.SetColor("_Illum", new Color(1, 1, 1, ColorA));
        speed = TextureOffsetspeed;
    }
}
