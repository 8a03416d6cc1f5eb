namespace MELDADEX.APP.Admin {
    using System;
    using System.Collections;
    using System.Windows.Forms;
    using System.Collections.Generic;

    using MELDADEX.APP.BO;
    using MELDADEX.APP.Forms;
    using MELDADEX.APP.Common;

    /// <summary>
    /// Представляет тип записей в списке инициализируемых модулей по порядку их загрузки
    /// </summary>
    public class ApplicationManager : IModuleManager, IEnumerable<IModuleContext>, IEnumerable {
        private IBusinessContext _context = null;

        private LookupFormManager _lookfrm = null;
        private CardFormManager _cardfrm = null;

        private SortedList<int, ModuleContextBase> _modf = null;
        private SortedList<int, ModuleContextBase> _modl = null;
        private SortedList<int, ModuleAppMainBase> _appl = null;

        private SettingsFile _settings = null;
        private FormSettings _formdata = null;
        private IMDIController _mdiform = null;
        private int _corenumber = 0;
        private Boolean _loaded = false;

        public ApplicationManager(IBusinessContext context, IMDIController mdiform) {
            if (context == null) throw new ArgumentNullException("context");
            _context = context;
            _mdiform = mdiform;
            _lookfrm = new LookupFormManager(this);
            _cardfrm = new CardFormManager(this);
            _modf    = new SortedList<int, ModuleContextBase>();
            _modl    = new SortedList<int, ModuleContextBase>();
            _appl    = new SortedList<int, ModuleAppMainBase>();
            _formdata = new FormSettings(this);
        }
        public IBusinessContext Context {
            get { return _context; }
        }

        public int CoreNumber {
            get { return _corenumber; }
        }

        public MELDADEX.APP.Forms.IModuleContext this[int number] {
            get {
                ModuleContextBase m = null;
                // Before Validate, every found module is visible. Afterwards only the modules that
                // passed validation are, so the same number can return null once loading is done.
                if (_loaded) _modl.TryGetValue(number, out m); else _modf.TryGetValue(number, out m);
                return m;
            }
        }

        /// <summary>
        /// Возвращает перечислитель, осуществляющий перебор загруженных модулей
        /// </summary>
        /// <returns></returns>
        public IEnumerator<IModuleContext> GetEnumerator() {
            // Only validated modules are enumerated, in ascending key order. Before Validate the
            // enumeration is empty.
            foreach (IModuleContext module in _modl.Values) {
                yield return module;
            }
        }

        /// <summary>
        /// Возвращает перечислитель, осуществляющий перебор загруженных модулей
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        /// <summary>
        /// Объект загруженного файла установок 
        /// </summary>
        public SettingsFile Settings {
           get { return _settings; }
        }

        /// <summary>
        /// Возвращает ссылку на описатель файла данных карточных и списковых форм
        /// </summary>
        public FormSettings FormData {
           get { return _formdata; }
        }

        #region IModuleManager members

        public CardFormManager CardForm {
            get { return _cardfrm; }
        }

        public LookupFormManager LookupForm {
            get { return _lookfrm; }
        }

        public ILookupable LookupTable(string table, int subtype, ILookupFormRule rule, string code, params int[] modules) {
            ILookupable ltbl = null;
            ModuleContextBase m = null;
            // Modules are asked in the order the caller lists them, and the first non-null table
            // is returned. Numbers with no loaded module are skipped. Before Validate the loaded
            // list is empty, so the result is always null.
            foreach (int number in modules) {
                _modl.TryGetValue(number, out m);
                if (m != null) {
                    ltbl = m.LookupTable(table, subtype, rule, code);
                    if (ltbl != null) return ltbl;
                }
            }
            return null;
        }
        /// <summary>
        /// Возвращает ссылку на интерфейс управления MDI-формами
        /// </summary>
        public IMDIController Controller {
            get { return _mdiform; }
        }
        /// <summary>
        /// Возвращает список найденных модулей
        /// </summary>
        public SortedList<int, ModuleContextBase> FoundModules {
            get { return _modf; }
        }
        /// <summary>
        /// Возвращает список загруженных модулей
        /// </summary>
        public SortedList<int, ModuleContextBase> Modules {
            get { return _modl; }
        }
        /// <summary>
        /// Возвращает список найденных приложений
        /// </summary>
        public SortedList<int, ModuleAppMainBase> Applications {
            get { return _appl; }
        }
        /// <summary>
        /// Возвращает объект помощник для реализации интерфейса IApplicationManager
        /// </summary>
        public T QueryInterface<T>() where T : class {
            // Each call returns a new builder over the shared application list. Any other
            // interface type gives null.
            if (typeof(T).Equals(typeof(IApplicationManager)))
                return new ApplicationMenuBuilder(this, _appl) as T;
            return null;
        }
        #endregion

        #region Процедуры загрузки и построения модулей
        /// <summary>
        /// Вызывается для каждого построителя ядра, устанавливает номер ядра.
        /// </summary>
        /// <param name="builder">Построитель ядра приложения</param>
        public void AddCore(IModuleBuilderCore builder) {
            ModuleContextBase m = this.Add(builder);
            // The core number is taken from Descriptor.Number, not the key used in the lists. If
            // several core builders are added, the last one that returns a module wins.
            if (m != null) _corenumber = m.Descriptor.Number;
        }
        /// <summary>
        /// Вызывается для каждого построителя после загрузки построителей ядра.
        /// </summary>
        /// <param name="builder">Построитель модуля</param>
        public ModuleContextBase Add(IModuleBuilder builder) {
            if (builder == null) throw new ArgumentNullException("builder");

            // список вторичных приложений не наполняется -  они заполняются в процедуре Validate()
            ModuleContextBase mc = builder.GetModule(this, null);
            // Modules are keyed by Descriptor.Key while the indexer and Execute look them up by
            // number. These lookups only match where the two values agree. A duplicate key throws
            // ArgumentException.
            if (mc != null) _modf.Add(mc.Descriptor.Key, mc);
            return mc;
        }
        /// <summary>
        /// Вызывается до инициализации всех загруженных построителей модулей,
        /// </summary>
        /// <remarks>
        /// проверяет найденные модули, строит список загруженных модулей и
        /// заполняет список приложений  (ModuleAppMainBase и ModuleAppExtBase)
        /// </remarks>
        public bool Validate() {
            ModuleAppBase[] apps;
            ModuleAppMainBase main;

            // This is set before the loop, so from here on the indexer reads the loaded list. A
            // module that is found but fails validation can no longer be reached by number.
            this._loaded = true;

            foreach (ModuleContextBase m in _modf.Values) {
                if (m.Validate()) {
                    _modl.Add(m.Descriptor.Key, m);
                    
                    // Собираем все приложения в единый список ориентируюясь на Увязку основного приложения и приложений расширений
                    apps = m.GetApplications();
                    if (apps != null) {
                        foreach (ModuleAppBase app in apps) {
                            // A main application must already be in the list before its extensions
                            // arrive. An extension whose main application has not been added yet,
                            // even one registered later by a module with a larger key, is dropped
                            // without notice.
                            if ((main = app as ModuleAppMainBase) != null) {
                                // добавляем основные приложения
                                this._appl.Add(main.Number, main);
                            }
                            else {
                                // добавляем приложения расширения к основным
                                this._appl.TryGetValue(app.Number, out main);
                                if (main != null) main.AddExtension(app as ModuleAppExtBase);
                            }
                        }
                    }
                }
            }
            
            // Процедура Initialize() может зависеть от внешнего модуля, поэтому вызывается в соответствии с порядком обратным добавлениям 
            // т.к. второстепенные модули могут зависеть от первостепеных (например словари -основные модули и второстепенные, которые требуют установки ссылок на первичные)
            for (int i = _modl.Values.Count-1; i >= 0; i-- ) _modl.Values[i].Initialize();
            
            return true;
        }

        public void Build() {
            _settings = FormIniFile.LoadSettings(ApplicationData.DataPath, FormIniFile.APPNAME + this.Context.Descriptor.Title); 
        }
        #endregion

        /// <summary>
        /// Осуществляет закрытие всех модулей
        /// </summary>
        public void Close() {
            // Modules close first, then the remote context, and settings are saved last.
            foreach (KeyValuePair<int, ModuleContextBase> kvp in _modl) kvp.Value.Close();
            IRemoteContextManager remote = this.Context as IRemoteContextManager;
            if (remote != null) remote.Close();
            // Build must have run before Close, because _settings is only assigned there and would
            // otherwise be null here.
            _settings.Update();
        }

        public void Clear() {
            // Modules are cleared before the context is cleared.
            foreach (KeyValuePair<int, ModuleContextBase> kvp in _modl) kvp.Value.Clear();
            IContextManager context = this.Context as IContextManager;
            if (context != null) context.Clear();
        }

        #region Выполнение внешних ссылок

        public void Execute(string key, string param) {
            if (string.IsNullOrEmpty(key)) return;
            // For "12:open" the module is 12 and the command is "open". Any text after a second
            // colon is ignored. A key with no colon or a non-numeric prefix does nothing.
            string[] keys = key.Split(':');
            if (keys == null || keys.Length < 2) return;
            int number = 0;
            if (!int.TryParse(keys[0], out number)) return;
            IModuleContext module = this[number];
            if (module == null) return;
            module.Execute(keys[1], param, null);
        }

        #endregion
    }
}
