/*
 * Declares the COM-visible contract, with a fixed interface GUID, that KBiProex implements. Every
 * method except Set_Appserver has a counterpart of the same name on the WCF service contract. Its
 * object parameters carry arrays or DBNull from COM callers, and the implementation turns them
 * into object[] before forwarding.
 */
using System;
using System.Runtime.InteropServices;

namespace KBiProexBD
{
    [ComVisible(true)]
    [Guid("21C70E76-7DE1-4222-8EB8-618F315A795B")]
    public interface IKBiProex
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma,
                                      string pStParams,
                                      string pStTipUsua,
                                      string pStCodUsua,
                                      out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN,
                        out object pDataOUT , out string pStError);

    }

}
