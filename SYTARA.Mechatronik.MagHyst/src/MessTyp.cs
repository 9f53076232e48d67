namespace SYTARA.Mechatronik.MM
{
    /// <summary>
    /// Measuring object as stored in the column ChoseConnection
    /// (1=Magnetsystem, 2=Ringkern, 3=Stab, 4=Blechstreifen).
    /// </summary>
    public enum MessTyp
    {
        Magnetsystem = 1,
        Ring = 2,
        Stab = 3,
        Blech = 4
    }
}
