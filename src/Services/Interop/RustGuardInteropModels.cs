/*
 * Data shapes for JSON status, alert and error payloads, plus a handle that owns a native runtime
 * instance. System.Text.Json fills the three payload classes through their snake_case
 * JsonPropertyName keys and init-only setters. Nullable numeric properties stay null when their
 * key is missing or null, which keeps "not measured" apart from a real zero. The handle class
 * frees its pointer through the native destroy call when it is disposed or finalized.
 */
using System.Text.Json.Serialization;
using Microsoft.Win32.SafeHandles;

namespace PeekSentry.WPF.Services.Interop;

/// <summary>
/// Radar snapshot. Enabled and Running are separate flags, so a status can show the radar as
/// enabled while it is not running.
/// </summary>
public sealed class RustGuardRadarStatus
{
    [JsonPropertyName("enabled")]
    public bool Enabled { get; init; }

    [JsonPropertyName("running")]
    public bool Running { get; init; }

    [JsonPropertyName("port_name")]
    public string PortName { get; init; }

    [JsonPropertyName("model_name")]
    public string ModelName { get; init; } = string.Empty;

    [JsonPropertyName("presence_detected")]
    public bool PresenceDetected { get; init; }

    [JsonPropertyName("inferred_target_count")]
    public int InferredTargetCount { get; init; }

    [JsonPropertyName("target_count_threshold")]
    public int TargetCountThreshold { get; init; }

    /// <summary>
    /// Distances are in metres. Each stays null when the JSON omits it, so no distance is reported
    /// instead of 0 m.
    /// </summary>
    [JsonPropertyName("detection_distance_m")]
    public double? DetectionDistanceMeters { get; init; }

    [JsonPropertyName("moving_target_distance_m")]
    public double? MovingTargetDistanceMeters { get; init; }

    [JsonPropertyName("stationary_target_distance_m")]
    public double? StationaryTargetDistanceMeters { get; init; }

    [JsonPropertyName("confidence")]
    public double? Confidence { get; init; }

    [JsonPropertyName("monitoring_zone_hit")]
    public bool MonitoringZoneHit { get; init; }

    [JsonPropertyName("near_field_occupant_excluded")]
    public bool NearFieldOccupantExcluded { get; init; }

    /// <summary>
    /// Null means no frame age was supplied, which is different from a frame that is 0 ms old.
    /// </summary>
    [JsonPropertyName("last_frame_age_ms")]
    public long? LastFrameAgeMs { get; init; }

    [JsonPropertyName("status_text")]
    public string StatusText { get; init; } = string.Empty;
}

/// <summary>
/// Alert snapshot that mixes person fields and radar fields. The radar-specific values carry their
/// own radar_ keys, so they do not collide with the person-detection ones.
/// </summary>
public sealed class RustGuardAlertState
{
    [JsonPropertyName("triggered")]
    public bool Triggered { get; init; }

    [JsonPropertyName("severity")]
    public string Severity { get; init; } = string.Empty;

    [JsonPropertyName("code")]
    public string Code { get; init; } = string.Empty;

    [JsonPropertyName("message")]
    public string Message { get; init; } = string.Empty;

    [JsonPropertyName("detection_source")]
    public string DetectionSource { get; init; } = string.Empty;

    [JsonPropertyName("frame_brightness")]
    public double? FrameBrightness { get; init; }

    [JsonPropertyName("motion_score")]
    public double? MotionScore { get; init; }

    /// <summary>
    /// Unlike the other measurements, this one is not nullable, so a missing audio_peak
    /// deserializes as 0.
    /// </summary>
    [JsonPropertyName("audio_peak")]
    public double AudioPeak { get; init; }

    [JsonPropertyName("freeze_observation_count")]
    public int FreezeObservationCount { get; init; }

    /// <summary>
    /// Nullable, so a missing count stays null while an explicit 0 means no people were counted.
    /// </summary>
    [JsonPropertyName("detected_person_count")]
    public int? DetectedPersonCount { get; init; }

    [JsonPropertyName("estimated_person_distance_m")]
    public double? EstimatedPersonDistanceMeters { get; init; }

    [JsonPropertyName("person_confidence")]
    public double? PersonConfidence { get; init; }

    [JsonPropertyName("person_in_monitoring_zone")]
    public bool PersonInMonitoringZone { get; init; }

    [JsonPropertyName("near_field_occupant_excluded")]
    public bool NearFieldOccupantExcluded { get; init; }

    [JsonPropertyName("radar_target_count")]
    public int? RadarTargetCount { get; init; }

    [JsonPropertyName("radar_detection_distance_m")]
    public double? RadarDetectionDistanceMeters { get; init; }

    [JsonPropertyName("radar_confidence")]
    public double? RadarConfidence { get; init; }

    [JsonPropertyName("radar_in_monitoring_zone")]
    public bool RadarInMonitoringZone { get; init; }

    [JsonPropertyName("radar_near_field_occupant_excluded")]
    public bool RadarNearFieldOccupantExcluded { get; init; }

    [JsonPropertyName("zone_observation_count")]
    public int ZoneObservationCount { get; init; }
}

/// <summary>
/// Shape of an error reply. Source is nullable and stays null when the reply names no origin.
/// </summary>
public sealed class RustGuardErrorPayload
{
    [JsonPropertyName("success")]
    public bool Success { get; init; }

    [JsonPropertyName("message")]
    public string Message { get; init; } = string.Empty;

    [JsonPropertyName("source")]
    public string? Source { get; init; }
}

/// <summary>
/// Handle values of 0 and -1 count as invalid. ReleaseHandle runs only for a valid handle that this
/// object owns, because base(true) is passed.
/// </summary>
internal sealed class RustGuardRuntimeSafeHandle : SafeHandleZeroOrMinusOneIsInvalid
{
    /// <summary>
    /// Starts out with an invalid handle until a pointer is stored in it.
    /// </summary>
    public RustGuardRuntimeSafeHandle()
        : base(true)
    {
    }

    /// <summary>
    /// Takes ownership of an existing native pointer. Disposing this object destroys that runtime,
    /// so no other code should free it.
    /// </summary>
    public RustGuardRuntimeSafeHandle(nint handle)
        : base(true)
    {
        SetHandle(handle);
    }

    protected override bool ReleaseHandle()
    {
        RustGuardNativeMethods.peek_sentry_runtime_destroy(handle);
        // Reports success unconditionally, because the destroy call returns nothing to check.
        return true;
    }
}
