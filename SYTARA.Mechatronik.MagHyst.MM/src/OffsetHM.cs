using System;

namespace SYTARA.Mechatronik.MagHyst.MM
{
    /// <summary>
    /// Calibration record for one device. Each channel has a 16-bit zero offset, given as a raw ADC
    /// count, and a float scale factor. The ADC fields are the measuring path and the RK fields are
    /// the control loop path. The V1/V256 pairs hold separate offsets for gain x1 and gain x256.
    /// </summary>
    public class OffsetHM
    {
        /// <summary>
        /// Offset-Wert der Sekundärspannung
        /// </summary>
        private UInt16 offset_ADC_UOUT;
        /// <summary>
        /// Offset-Wert der Sekundärspannung
        /// </summary>
        public UInt16 Offset_ADC_UOUT
        {
            get { return this.offset_ADC_UOUT; }
            set { this.offset_ADC_UOUT = value; }
        }

        /// <summary>
        /// Offset-Wert der Sekundärspule
        /// </summary>
        private UInt16 offset_ADC_USEK;
        /// <summary>
        /// Offset-Wert der Sekundärspule
        /// </summary>
        public UInt16 Offset_ADC_USEK
        {
            get { return this.offset_ADC_USEK; }
            set { this.offset_ADC_USEK = value; }
        }

        /// <summary>
        /// Offset-Wert der Primärspannung bei x1
        /// </summary>
        private UInt16 offset_ADC_UPRIM_V1;
        /// <summary>
        /// Offset-Wert der Primärspannung bei x1
        /// </summary>
        public UInt16 Offset_ADC_UPRIM_V1
        {
            get { return this.offset_ADC_UPRIM_V1; }
            set { this.offset_ADC_UPRIM_V1 = value; }
        }

        /// <summary>
        /// Offset-Wert der Primärspannung bei x256
        /// </summary>
        private UInt16 offset_ADC_UPRIM_V256;
        /// <summary>
        /// Offset-Wert der Primärspannung bei x256
        /// </summary>
        public UInt16 Offset_ADC_UPRIM_V256
        {
            get { return this.offset_ADC_UPRIM_V256; }
            set { this.offset_ADC_UPRIM_V256 = value; }
        }

        /// <summary>
        /// Offset-Wert der Strommessung (HC4) bei x1
        /// </summary>
        private UInt16 offset_ADC_I_V1;
        /// <summary>
        /// Offset-Wert der Strommessung (HC4) bei x1
        /// </summary>
        public UInt16 Offset_ADC_I_V1
        {
            get { return this.offset_ADC_I_V1; }
            set { this.offset_ADC_I_V1 = value; }
        }

        /// <summary>
        /// Offset-Wert der Strommessung (HC4) bei x256
        /// </summary>
        private UInt16 offset_ADC_I_V256;
        /// <summary>
        /// Offset-Wert der Strommessung (HC4) bei x256
        /// </summary>
        public UInt16 Offset_ADC_I_V256
        {
            get { return this.offset_ADC_I_V256; }
            set { this.offset_ADC_I_V256 = value; }
        }

        /// <summary>
        /// Offset-Wert des Hallsensors
        /// </summary>
        private UInt16 offset_ADC_HALL;
        /// <summary>
        /// Offset-Wert des Hallsensors
        /// </summary>
        public UInt16 Offset_ADC_HALL
        {
            get { return this.offset_ADC_HALL; }
            set { this.offset_ADC_HALL = value; }
        }

        /// <summary>
        /// Offset-Wert des Hilfskanals1
        /// </summary>
        private UInt16 offset_ADC_IN1;
        /// <summary>
        /// Offset-Wert des Hilfskanals1
        /// </summary>
        public UInt16 Offset_ADC_IN1
        {
            get { return this.offset_ADC_IN1; }
            set { this.offset_ADC_IN1 = value; }
        }

        /// <summary>
        /// Offset-Wert der Masse
        /// </summary>
        private UInt16 offset_ADC_GND;
        /// <summary>
        /// Offset-Wert der Masse
        /// </summary>
        public UInt16 Offset_ADC_GND
        {
            get { return this.offset_ADC_GND; }
            set { this.offset_ADC_GND = value; }
        }

        /// <summary>
        /// Offset-Wert der Regelkreis-Sekundärspannung
        /// </summary>
        private UInt16 offset_RK_UOUT;
        /// <summary>
        /// Offset-Wert der Regelkreis-Sekundärspannung
        /// </summary>
        public UInt16 Offset_RK_UOUT
        {
            get { return this.offset_RK_UOUT; }
            set { this.offset_RK_UOUT = value; }
        }

        /// <summary>
        /// Offset-Wert der Regelkreis-Sekundärspule
        /// </summary>
        private UInt16 offset_RK_USEK;
        /// <summary>
        /// Offset-Wert der Regelkreis-Sekundärspule
        /// </summary>
        public UInt16 Offset_RK_USEK
        {
            get { return this.offset_RK_USEK; }
            set { this.offset_RK_USEK = value; }
        }

        /// <summary>
        /// Offset-Wert der Regelkreis-Primärspannung bei x1
        /// </summary>
        private UInt16 offset_RK_UPRIM_V1;
        /// <summary>
        /// Offset-Wert der Regelkreis-Primärspannung bei x1
        /// </summary>
        public UInt16 Offset_RK_UPRIM_V1
        {
            get { return this.offset_RK_UPRIM_V1; }
            set { this.offset_RK_UPRIM_V1 = value; }
        }

        /// <summary>
        /// Offset-Wert der Regelkreis-Primärspannung bei x256
        /// </summary>
        private UInt16 offset_RK_UPRIM_V256;
        /// <summary>
        /// Offset-Wert der Regelkreis-Primärspannung bei x256
        /// </summary>
        public UInt16 Offset_RK_UPRIM_V256
        {
            get { return this.offset_RK_UPRIM_V256; }
            set { this.offset_RK_UPRIM_V256 = value; }
        }

        /// <summary>
        /// Offset-Wert der Regelkreis-Strommessung
        /// </summary>
        private UInt16 offset_RK_I;
        /// <summary>
        /// Offset-Wert der Regelkreis-Strommessung
        /// </summary>
        public UInt16 Offset_RK_I
        {
            get { return this.offset_RK_I; }
            set { this.offset_RK_I = value; }
        }

        /// <summary>
        /// Faktor der Sekundärspannung 
        /// </summary>
        private float factor_ADC_UOUT;
        /// <summary>
        /// Faktor der Sekundärspannung 
        /// </summary>
        public float Factor_ADC_UOUT
        {
            get { return this.factor_ADC_UOUT; }
            set { this.factor_ADC_UOUT = value; }
        }

        /// <summary>
        /// Faktor der Sekundärspule 
        /// </summary>
        private float factor_ADC_USEK;
        /// <summary>
        /// Faktor der Sekundärspule 
        /// </summary>
        public float Factor_ADC_USEK
        {
            get { return this.factor_ADC_USEK; }
            set { this.factor_ADC_USEK = value; }
        }

        /// <summary>
        /// Faktor der Primärspannung 
        /// </summary>
        private float factor_ADC_UPRIM;
        /// <summary>
        /// Faktor der Primärspannung 
        /// </summary>
        public float Factor_ADC_UPRIM
        {
            get { return this.factor_ADC_UPRIM; }
            set { this.factor_ADC_UPRIM = value; }
        }

        /// <summary>
        /// Faktor der Strommessung (HC4)
        /// </summary>
        private float factor_ADC_I;
        /// <summary>
        /// Faktor der Strommessung (HC4)
        /// </summary>
        public float Factor_ADC_I
        {
            get { return this.factor_ADC_I; }
            set { this.factor_ADC_I = value; }
        }

        /// <summary>
        /// Faktor des Hallsensors
        /// </summary>
        private float factor_ADC_HALL;
        /// <summary>
        /// Faktor des Hallsensors
        /// </summary>
        public float Factor_ADC_HALL
        {
            get { return this.factor_ADC_HALL; }
            set { this.factor_ADC_HALL = value; }
        }

        /// <summary>
        /// Faktor des Hilfskanals1
        /// </summary>
        private float factor_ADC_IN1;
        /// <summary>
        /// Faktor des Hilfskanals1
        /// </summary>
        public float Factor_ADC_IN1
        {
            get { return this.factor_ADC_IN1; }
            set { this.factor_ADC_IN1 = value; }
        }

        /// <summary>
        /// Faktor der Masse
        /// </summary>
        private float factor_ADC_GND;
        /// <summary>
        /// Faktor der Masse
        /// </summary>
        public float Factor_ADC_GND
        {
            get { return this.factor_ADC_GND; }
            set { this.factor_ADC_GND = value; }
        }

        /// <summary>
        /// Faktor der Regelkreis-Sekundärspannung
        /// </summary>
        private float factor_RK_UOUT;
        /// <summary>
        /// Faktor der Regelkreis-Sekundärspannung
        /// </summary>
        public float Factor_RK_UOUT
        {
            get { return this.factor_RK_UOUT; }
            set { this.factor_RK_UOUT = value; }
        }

        /// <summary>
        /// Faktor der Regelkreis-Sekundärspule 
        /// </summary>
        private float factor_RK_USEK;
        /// <summary>
        /// Faktor der Regelkreis-Sekundärspule 
        /// </summary>
        public float Factor_RK_USEK
        {
            get { return this.factor_RK_USEK; }
            set { this.factor_RK_USEK = value; }
        }

        /// <summary>
        /// Faktor der Regelkreis-Primärspannung 
        /// </summary>
        private float factor_RK_UPRIM;
        /// <summary>
        /// Faktor der Regelkreis-Primärspannung
        /// </summary>
        public float Factor_RK_UPRIM
        {
            get { return this.factor_RK_UPRIM; }
            set { this.factor_RK_UPRIM = value; }
        }

        /// <summary>
        /// Faktor der Regelkreis-Strommessung
        /// </summary>
        private float factor_RK_I;
        /// <summary>
        /// Faktor der Regelkreis-Strommessung
        /// </summary>
        public float Factor_RK_I
        {
            get { return this.factor_RK_I; }
            set { this.factor_RK_I = value; }
        }

        /// <summary>
        /// Returns true as soon as one checked value is out of range, so the caller learns only
        /// that some value is implausible, not which one. An all-zero record, as left by the
        /// default constructor, always reports an error because every checked offset is below the
        /// window.
        /// </summary>
        public Boolean OffsetError()
        {
            // The window is 5000 counts either side of mid-scale 32768, and both bounds are
            // inclusive. For example, 27768 and 37768 pass, while 27767 and 37769 fail.
            UInt16 maxvalue = 37768;        //32768 + 5000 = 37768
            UInt16 minvalue = 27768;        //32768 - 5000 = 27768

            // Only these ten offsets are tested. The HALL, IN1, GND and RK_I offsets are never
            // checked here, so any UInt16 value passes for them.
            if (this.offset_ADC_UOUT < minvalue || this.offset_ADC_UOUT > maxvalue) return true;
            if (this.offset_ADC_USEK < minvalue || this.offset_ADC_USEK > maxvalue) return true;
            if (this.offset_ADC_UPRIM_V1 < minvalue || this.offset_ADC_UPRIM_V1 > maxvalue) return true;
            if (this.offset_ADC_UPRIM_V256 < minvalue || this.offset_ADC_UPRIM_V256 > maxvalue) return true;
            if (this.offset_ADC_I_V1 < minvalue || this.offset_ADC_I_V1 > maxvalue) return true;
            if (this.offset_ADC_I_V256 < minvalue || this.offset_ADC_I_V256 > maxvalue) return true;
            if (this.offset_RK_UOUT < minvalue || this.offset_RK_UOUT > maxvalue) return true;
            if (this.offset_RK_USEK < minvalue || this.offset_RK_USEK > maxvalue) return true;
            if (this.offset_RK_UPRIM_V1 < minvalue || this.offset_RK_UPRIM_V1 > maxvalue) return true;
            if (this.offset_RK_UPRIM_V256 < minvalue || this.offset_RK_UPRIM_V256 > maxvalue) return true;

            // Single.Equals treats NaN as equal to NaN, so this detects NaN where "== Single.NaN"
            // would always be false. Infinity and negative values still pass. Only these six
            // factors are tested; UPRIM, HALL, IN1, GND and RK_UPRIM are not.
            if (this.factor_ADC_UOUT == 0 || this.factor_ADC_UOUT.Equals(Single.NaN)) return true;
            if (this.factor_ADC_USEK == 0 || this.factor_ADC_USEK.Equals(Single.NaN)) return true;
            if (this.factor_ADC_I == 0 || this.factor_ADC_I.Equals(Single.NaN)) return true;
            if (this.factor_RK_UOUT == 0 || this.factor_RK_UOUT.Equals(Single.NaN)) return true;
            if (this.factor_RK_USEK == 0 || this.factor_RK_USEK.Equals(Single.NaN)) return true;
            if (this.factor_RK_I == 0 || this.factor_RK_I.Equals(Single.NaN)) return true;

            return false;
        }

        /// <summary>
        /// Repairs in place only the fields that are out of range and leaves valid ones untouched,
        /// so calibrated channels survive a partial reset. It tests the same ten offsets and six
        /// factors as OffsetError, and no others. Calling it twice gives the same result as calling
        /// it once.
        /// </summary>
        public void SetDefaultOffset()
        {
            // This window is 27767..37767 inclusive, one count lower at both ends than the window
            // in OffsetError. Keep the two methods in mind together when changing either bound.
            UInt16 maxvalue = 37767;
            UInt16 minvalue = 27767;

            // An out-of-window offset is replaced by 32767, which lies inside both windows. For
            // example, a stored 20000 or 65535 becomes 32767, while 30000 stays as it is.
            if (this.offset_ADC_UOUT < minvalue || this.offset_ADC_UOUT > maxvalue) this.offset_ADC_UOUT = 32767;
            if (this.offset_ADC_USEK < minvalue || this.offset_ADC_USEK > maxvalue) this.offset_ADC_USEK = 32767;
            if (this.offset_ADC_UPRIM_V1 < minvalue || this.offset_ADC_UPRIM_V1 > maxvalue) this.offset_ADC_UPRIM_V1 = 32767;
            if (this.offset_ADC_UPRIM_V256 < minvalue || this.offset_ADC_UPRIM_V256 > maxvalue) this.offset_ADC_UPRIM_V256 = 32767;
            if (this.offset_ADC_I_V1 < minvalue || this.offset_ADC_I_V1 > maxvalue) this.offset_ADC_I_V1 = 32767;
            if (this.offset_ADC_I_V256 < minvalue || this.offset_ADC_I_V256 > maxvalue) this.offset_ADC_I_V256 = 32767;
            if (this.offset_RK_UOUT < minvalue || this.offset_RK_UOUT > maxvalue) this.offset_RK_UOUT = 32767;
            if (this.offset_RK_USEK < minvalue || this.offset_RK_USEK > maxvalue) this.offset_RK_USEK = 32767;
            if (this.offset_RK_UPRIM_V1 < minvalue || this.offset_RK_UPRIM_V1 > maxvalue) this.offset_RK_UPRIM_V1 = 32767;
            if (this.offset_RK_UPRIM_V256 < minvalue || this.offset_RK_UPRIM_V256 > maxvalue) this.offset_RK_UPRIM_V256 = 32767;

            // A factor of zero or NaN becomes 1.0f, so the channel is scaled neutrally instead of
            // being scaled to zero or producing NaN in every derived value. Other values,
            // including negative ones and infinity, are kept.
            if (this.factor_ADC_UOUT == 0 || this.factor_ADC_UOUT.Equals(Single.NaN)) this.factor_ADC_UOUT = 1.0f;
            if (this.factor_ADC_USEK == 0 || this.factor_ADC_USEK.Equals(Single.NaN)) this.factor_ADC_USEK = 1.0f;
            if (this.factor_ADC_I == 0 || this.factor_ADC_I.Equals(Single.NaN)) this.factor_ADC_I = 1.0f;
            if (this.factor_RK_UOUT == 0 || this.factor_RK_UOUT.Equals(Single.NaN)) this.factor_RK_UOUT = 1.0f;
            if (this.factor_RK_USEK == 0 || this.factor_RK_USEK.Equals(Single.NaN)) this.factor_RK_USEK = 1.0f;
            if (this.factor_RK_I == 0 || this.factor_RK_I.Equals(Single.NaN)) this.factor_RK_I = 1.0f;
        }
    }
}
