namespace ZendaRio.JY.Sensors.Strain
{
    /// <summary>
    /// Specifies the type of measurement for NI Rosette configuration.
    /// </summary>
    public enum RosetteMeasurement
    {
        /// <summary>
        /// The minor first principal axis, where the larger longitudinal portion contains the most strain and no shear strain.
        /// </summary>
        PrincipalStrain1,
        /// <summary>
        /// The major second principal axis, where the larger longitudinal portion contains the most strain and no shear strain.
        /// </summary>
        PrincipalStrain2,
        /// <summary>
        /// The angle of the strained surface relative to the principal axis 1.
        /// </summary>
        PrincipalStrainAngle,
        /// <summary>
        /// The strain in the longitudinal direction X.
        /// </summary>
        CartesianStrainX,
        /// <summary>
        /// The strain in the longitudinal direction Y.
        /// </summary>
        CartesianStrainY,
        /// <summary>
        /// The shear strain, or angular distortion, based on the longitudinal forces in the XY plane.
        /// </summary>
        CartesianShearStrainXY,
        /// <summary>
        /// Maximum in-plane shear strain.
        /// </summary>
        MaximumShearStrain,
        /// <summary>
        /// Direction of maximum in-plane shear strain.
        /// </summary>
        MaximumShearStrainAngle,
    }

    /// <summary>
    /// Specifies the type of strain gauge.
    /// </summary>
    public enum RosetteType
    {
        /// <summary>
        /// A rectangular strain rosette, which has 45 or 90 degrees of separation between gauges.
        /// </summary>
        Rectangular,
        /// <summary>
        /// A delta strain rosette, which has 60 degrees of separation between gauges.
        /// </summary>
        Delta,
        /// <summary>
        /// A tee strain rosette, which has 90 or 60 degrees of separation between gauges.
        /// </summary>
        Tee
    }

}
