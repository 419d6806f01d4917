/*
 * Maps each CRM operation to a route on the shared RestServiceCrm. GET calls build the path from
 * escaped arguments, and POST calls send an anonymous object that Newtonsoft turns into JSON with
 * the same property names. Every method returns what RestServiceCrm yields, so a non-success
 * status or an empty body arrives as null. GetIngresar is the one call that keeps state: a valid
 * login stores the Token on the RestServiceCrm, and later requests through that instance carry it
 * as a Bearer header. The cuotas routes are also wrapped into selectable rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using WebService2.Model.AdministracionCliente;
using WebService2.Model.Comun;

namespace WebService2.Data.AdministracionCliente
{
    /// <summary>
    /// Las llamadas al CRM que usa la aplicacion; cada una es una ruta del API REST.
    /// </summary>
    public class RestServiceCrmManager
    {
        #region Atributos
        /// <summary>
        /// This instance is received, not created, so the Token that GetIngresar writes lives on it
        /// and any other holder of the same RestServiceCrm sends it too.
        /// </summary>
        private readonly RestServiceCrm restService;
        #endregion

        #region Constructores
        /// <summary>
        /// pRestService is not checked here; a null one fails at the first call.
        /// </summary>
        public RestServiceCrmManager(RestServiceCrm pRestService)
        {
            restService = pRestService;
        }
        #endregion

        #region Autorizacion
        /// <summary>
        /// Posts the credentials, and stores the token only when the reply is valid and
        /// DatosAdicionales has a Token key. A rejected login leaves any earlier Token in place and
        /// still returns the reply, so the caller reads EsValido and MensajeResultado.
        /// </summary>
        public async Task<ResultadoModel> GetIngresar(string pUsuario, string pPassword)
        {
            ResultadoModel vResultado = await restService.PostAsync<ResultadoModel>("api/autenticacion/ingresar",
                new { Usuario = pUsuario, Password = pPassword });
            if (vResultado != null && vResultado.EsValido && vResultado.DatosAdicionales.ContainsKey("Token"))
                restService.Token = vResultado.DatosAdicionales["Token"].ToString();
            return vResultado;
        }

        /// <summary>
        /// pCi must not be null, because Uri.EscapeDataString throws ArgumentNullException before
        /// any request is made.
        /// </summary>
        public Task<List<TitularesContratoModel>> GetIngresarCI(string pCi)
            => restService.GetAsync<List<TitularesContratoModel>>($"api/titulares/ci/{Uri.EscapeDataString(pCi)}");

        /// <summary>
        /// Escaping keeps the contract number inside one path segment, so "12/3" is sent as
        /// "12%2F3".
        /// </summary>
        public Task<List<TitularesContratoModel>> GetObtieneTitularesAsyn(string pNumeroContrato)
            => restService.GetAsync<List<TitularesContratoModel>>($"api/titulares/contrato/{Uri.EscapeDataString(pNumeroContrato)}");

        /// <summary>
        /// Asks for one person but returns a list, or null on failure; unlike
        /// GetObtenerDatosClienteAsyn, a null pIdPersona throws.
        /// </summary>
        public Task<List<UsuarioModel>> GetObtenerUsuarioAsyn(string pIdPersona)
            => restService.GetAsync<List<UsuarioModel>>($"api/usuarios/{Uri.EscapeDataString(pIdPersona)}");

        /// <summary>
        /// A null pIdPersona becomes an empty segment, so the request goes to api/clientes/ with no
        /// id instead of throwing.
        /// </summary>
        public Task<DatosClienteModel> GetObtenerDatosClienteAsyn(string pIdPersona)
            => restService.GetAsync<DatosClienteModel>($"api/clientes/{Uri.EscapeDataString(pIdPersona ?? string.Empty)}");

        /// <summary>
        /// pDato and pTipo are sent as given; success is read from EsValido in the reply.
        /// </summary>
        public Task<ResultadoModel> GetRegistrarClienteAsyn(string pIdPersona, string pDato, string pTipo)
            => restService.PostAsync<ResultadoModel>("api/usuarios/registrar", new { IdPersona = pIdPersona, Dato = pDato, Tipo = pTipo });

        /// <summary>
        /// Sends the same four fields as GetRenovarCodigoAsyn; only the route differs.
        /// </summary>
        public Task<ResultadoModel> GetSolicitarCodigoAsyn(string pIdPersona, string pTipo, string pCelular, string pEmpresa)
            => restService.PostAsync<ResultadoModel>("api/codigos/solicitar", new { IdPersona = pIdPersona, Tipo = pTipo, Celular = pCelular, Empresa = pEmpresa });

        public Task<ResultadoModel> GetRenovarCodigoAsyn(string pIdPersona, string pTipo, string pCelular, string pEmpresa)
            => restService.PostAsync<ResultadoModel>("api/codigos/renovar", new { IdPersona = pIdPersona, Tipo = pTipo, Celular = pCelular, Empresa = pEmpresa });

        /// <summary>
        /// pIdClave travels as a JSON number next to the code text.
        /// </summary>
        public Task<ResultadoModel> GetVerificarCodigoAsyn(long pIdClave, string pCodigo)
            => restService.PostAsync<ResultadoModel>("api/codigos/verificar", new { IdClave = pIdClave, Codigo = pCodigo });

        /// <summary>
        /// The new password goes in the JSON body, not in the route.
        /// </summary>
        public Task<ResultadoModel> GetCambiarPasswordAsyn(string pUsuario, string pPassword)
            => restService.PostAsync<ResultadoModel>("api/usuarios/password", new { Usuario = pUsuario, Password = pPassword });

        public Task<ResultadoModel> GetOlvidePassword(string pUsuario)
            => restService.PostAsync<ResultadoModel>("api/usuarios/olvide", new { Usuario = pUsuario });

        /// <summary>
        /// pTipo and pValor are sent unchanged; the reply says whether the update was accepted.
        /// </summary>
        public Task<ResultadoModel> GetActualizarComunicacionAsyn(string pIdPersona, string pTipo, string pValor)
            => restService.PostAsync<ResultadoModel>("api/clientes/comunicacion", new { IdPersona = pIdPersona, Tipo = pTipo, Valor = pValor });

        /// <summary>
        /// Posts the DispositivoModel itself, so its property names are the JSON keys.
        /// </summary>
        public Task<ResultadoModel> RegistrarDispositivoApp(DispositivoModel pDispositivo)
            => restService.PostAsync<ResultadoModel>("api/dispositivos", pDispositivo);
        #endregion

        #region Contratos y pagos
        /// <summary>
        /// Each returned row carries its own SeleccionContratoCommand; a null pIdPersona throws
        /// from EscapeDataString.
        /// </summary>
        public Task<List<ContratoModel>> GetObtenerContratosAsyn(string pIdPersona)
            => restService.GetAsync<List<ContratoModel>>($"api/contratos/persona/{Uri.EscapeDataString(pIdPersona)}");

        /// <summary>
        /// The long id goes into the path unescaped; its text holds only digits and a possible
        /// minus sign.
        /// </summary>
        public Task<List<DetalleContratoModel>> GetObtenerDetalleContratoAsyn(long pIdDocumento)
            => restService.GetAsync<List<DetalleContratoModel>>($"api/contratos/{pIdDocumento}/detalle");

        /// <summary>La direccion del estado de cuenta va en DatosAdicionales["Link"].</summary>
        public Task<ResultadoModel> GetObtenerEstadoCuentaAsyn(long pIdDocumento)
            => restService.GetAsync<ResultadoModel>($"api/contratos/{pIdDocumento}/estadocuenta/link");

        /// <summary>
        /// Because this method is async, a null pNumeroPlan ends as a faulted task instead of a
        /// direct throw; a failed request yields null.
        /// </summary>
        public async Task<ObservableCollection<SelectableData<CuotasPendientesPagoModel>>> GetObtieneListaCuotasPendientesPorContratoAsyn(long pIdDocumento, string pNumeroPlan)
            => Seleccionables(await restService.GetAsync<List<CuotasPendientesPagoModel>>($"api/contratos/{pIdDocumento}/planes/{Uri.EscapeDataString(pNumeroPlan)}/cuotas"));

        /// <summary>
        /// The route nests promotion, contract and plan in that order, and the result gets the same
        /// unselected wrapping.
        /// </summary>
        public async Task<ObservableCollection<SelectableData<CuotasPendientesPagoModel>>> GetObtieneListaCuotasPromocionAsyn(long pIdPromocion, long pIdDocumento, string pNumeroPlan)
            => Seleccionables(await restService.GetAsync<List<CuotasPendientesPagoModel>>($"api/promociones/{pIdPromocion}/contratos/{pIdDocumento}/planes/{Uri.EscapeDataString(pNumeroPlan)}/cuotas"));

        /// <summary>
        /// The answer comes back as a ResultadoModel, or null when the request fails.
        /// </summary>
        public Task<ResultadoModel> VerificarContratoCarteraRescindir(long pIdDocumento)
            => restService.GetAsync<ResultadoModel>($"api/contratos/{pIdDocumento}/rescindir");

        /// <summary>
        /// All three filters are required: a null one throws from EscapeDataString, while an empty
        /// one is sent as an empty query value.
        /// </summary>
        public Task<List<PromocionModel>> GetObtenerListaPromocionesAsyn(string pIdEmpresa, string pIdUnidad, string pPlataforma)
            => restService.GetAsync<List<PromocionModel>>($"api/promociones?empresa={Uri.EscapeDataString(pIdEmpresa)}&unidad={Uri.EscapeDataString(pIdUnidad)}&plataforma={Uri.EscapeDataString(pPlataforma)}");

        public Task<ObservableCollection<PagosRealizadosModel>> GetObtieneListaPagosRealizados(long pIdDocumento)
            => restService.GetAsync<ObservableCollection<PagosRealizadosModel>>($"api/contratos/{pIdDocumento}/pagos");

        /// <summary>
        /// Ordinary payments and maintenance payments share the row type and differ only by the
        /// /mantenimiento suffix.
        /// </summary>
        public Task<ObservableCollection<PagosRealizadosModel>> GetObtieneListaPagosMantenimiento(long pIdDocumento)
            => restService.GetAsync<ObservableCollection<PagosRealizadosModel>>($"api/contratos/{pIdDocumento}/pagos/mantenimiento");

        /// <summary>
        /// Null stays null, which keeps a failed request apart from an empty list, since an empty
        /// list gives an empty collection. Otherwise each cuota gets its own wrapper, so 3 cuotas
        /// give 3 rows with Selected false.
        /// </summary>
        private static ObservableCollection<SelectableData<CuotasPendientesPagoModel>> Seleccionables(List<CuotasPendientesPagoModel> pCuotas)
            => pCuotas == null ? null : new ObservableCollection<SelectableData<CuotasPendientesPagoModel>>(
                pCuotas.ConvertAll(c => new SelectableData<CuotasPendientesPagoModel> { Data = c }));
        #endregion

        #region Pagos en linea
        /// <summary>
        /// ConfirmacionPagoViewModel reads Qr and Referencia from DatosAdicionales of a valid
        /// reply; pMonto is already in the currency named by pMoneda.
        /// </summary>
        public Task<ResultadoModel> GetSolicitarPagoQrAsyn(long pIdDocumento, int pNumeroPlan, string pMoneda, decimal pMonto, string pCuotas, int pNumeroCuotas, string pNit, string pNombreFactura, string pCorreo)
            => restService.PostAsync<ResultadoModel>("api/pagos/qr", new { IdDocumento = pIdDocumento, NumeroPlan = pNumeroPlan, Moneda = pMoneda, Monto = pMonto, Cuotas = pCuotas, NumeroCuotas = pNumeroCuotas, Nit = pNit, NombreFactura = pNombreFactura, Correo = pCorreo });

        /// <summary>
        /// Sends the same body as the QR request to the card route; a valid reply carries the
        /// payment page under Url.
        /// </summary>
        public Task<ResultadoModel> GetSolicitarPagoTarjetaAsyn(long pIdDocumento, int pNumeroPlan, string pMoneda, decimal pMonto, string pCuotas, int pNumeroCuotas, string pNit, string pNombreFactura, string pCorreo)
            => restService.PostAsync<ResultadoModel>("api/pagos/tarjeta", new { IdDocumento = pIdDocumento, NumeroPlan = pNumeroPlan, Moneda = pMoneda, Monto = pMonto, Cuotas = pCuotas, NumeroCuotas = pNumeroCuotas, Nit = pNit, NombreFactura = pNombreFactura, Correo = pCorreo });

        /// <summary>
        /// Resends the invoice of one payment movement to pCorreo, which is sent as given.
        /// </summary>
        public Task<ResultadoModel> GetReenviarFacturaAsyn(long pIdDocumentoMovimiento, string pCorreo)
            => restService.PostAsync<ResultadoModel>("api/facturas/reenviar", new { IdDocumentoMovimiento = pIdDocumentoMovimiento, Correo = pCorreo });
        #endregion

        #region Consultas publicas
        /// <summary>
        /// A null filter is sent as an empty filter= value instead of throwing.
        /// </summary>
        public Task<List<EntidadPagoModel>> GetObtenerEntidadesPagoAsyn(string pFiltro)
            => restService.GetAsync<List<EntidadPagoModel>>($"api/publico/entidades-pago?filtro={Uri.EscapeDataString(pFiltro ?? string.Empty)}");

        /// <summary>La direccion de la pagina web del punto de cobro guardada bajo la clave; vacia si no hay.</summary>
        public Task<string> ObtenerUrlPaginaWebPuntoCobro(string pClave)
            => restService.GetAsync<string>($"api/publico/puntos-cobro/{Uri.EscapeDataString(pClave)}");

        /// <summary>
        /// pCiudad is an int code placed in the path as it is, in the same way as for the entierro
        /// and inhumados routes.
        /// </summary>
        public Task<ObservableCollection<ServiciosFunerariosModel>> GetObtenerServiciosFunerariosAsyn(int pCiudad)
            => restService.GetAsync<ObservableCollection<ServiciosFunerariosModel>>($"api/publico/servicios-funerarios/{pCiudad}");

        public Task<ObservableCollection<ServicioEntierroModel>> GetObtenerServiciosEntierroAsyn(int pCiudad)
            => restService.GetAsync<ObservableCollection<ServicioEntierroModel>>($"api/publico/servicios-entierro/{pCiudad}");

        /// <summary>
        /// Inhumados de la ciudad cuyo nombre responde al patron (% = cualquier tramo). El tercer
        /// argumento es el que pasa InhumadosViewModel (0); la busqueda del CRM no lo usa.
        /// </summary>
        public Task<List<InhumadoModel>> GetTasksObtenerListaInhumadoAsync(string pNombre, int pCiudad, int pOpcion)
            => restService.GetAsync<List<InhumadoModel>>($"api/publico/inhumados/{pCiudad}?nombre={Uri.EscapeDataString(pNombre)}");
        #endregion
    }
}
