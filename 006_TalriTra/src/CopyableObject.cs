namespace TalriTra
{
  using System;
  using System.Linq;
  using System.Reflection;

  public static class CopyableObject
  {
    /// <summary>
    /// Kopiert die gleichnamigen öffentlichen Felder und Eigenschaften von Source in das bestehende
    /// Objekt Target, auch zwischen verschiedenen Typen (z.B. ALARMPATH und ALARMPATH_Notifyable).
    /// Die Referenz von Target bleibt erhalten; ist Target null, wird es neu angelegt. Ohne Source
    /// passiert nichts. Mitglieder, die nur auf einer Seite stehen, schreibgeschützt sind oder einen
    /// anderen Typ haben, bleiben unberührt; Referenzen werden übernommen, nicht tief kopiert.
    /// </summary>
    public static void CopyObject<T>(this object Source, ref T Target)
    {
      if (Source == null)
      {
        return;
      }
      if (Target == null)
      {
        Target = (T)Activator.CreateInstance(typeof(T));
      }
      object Ziel = Target; //Strukturen werden hier geboxt und unten zurückgeschrieben
      Type QT = Source.GetType();
      const BindingFlags BF = BindingFlags.Public | BindingFlags.Instance;
      foreach (MemberInfo M in Ziel.GetType().GetMembers(BF))
      {
        PropertyInfo ZP = M as PropertyInfo;
        FieldInfo ZF = M as FieldInfo;
        Type ZielTyp;
        if ((ZP != null) && (ZP.GetSetMethod() != null) && (ZP.GetIndexParameters().Length == 0))
        {
          ZielTyp = ZP.PropertyType;
        }
        else if ((ZF != null) && !ZF.IsInitOnly && !ZF.IsLiteral)
        {
          ZielTyp = ZF.FieldType;
        }
        else
        {
          continue;
        }
        object Wert;
        PropertyInfo QP = QT.GetProperties(BF).FirstOrDefault(P => (P.Name == M.Name) && (P.GetGetMethod() != null) && (P.GetIndexParameters().Length == 0));
        FieldInfo QF = QT.GetField(M.Name, BF);
        if (QP != null)
        {
          Wert = QP.GetValue(Source, null);
        }
        else if (QF != null)
        {
          Wert = QF.GetValue(Source);
        }
        else
        {
          continue;
        }
        if ((Wert == null) ? (ZielTyp.IsValueType && (Nullable.GetUnderlyingType(ZielTyp) == null)) : !ZielTyp.IsInstanceOfType(Wert))
        {
          continue;
        }
        if (ZP != null)
        {
          ZP.SetValue(Ziel, Wert, null);
        }
        else
        {
          ZF.SetValue(Ziel, Wert);
        }
      }
      Target = (T)Ziel;
    }
  }
}
