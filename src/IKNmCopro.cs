/*
 * Declares the COM-visible interface, under a fixed GUID, that COM clients use for the application
 * calls. Every parameter that carries a set of values is typed as object, so it can cross COM as a
 * variant; the implementing class casts it to object[].
 */
namespace KNmCoproBD
{
    using System;
    using System.Runtime.InteropServices;
    
    
    [ComVisible(true), Guid("85F24F75-6257-4C47-A540-88AABD1126CA")]
    public interface IKNmCopro
    {
        
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

    }}
