-- Sample data for the start command (run.sh) on a new stand-in database: two bills still
-- waiting for their ATD, the currencies and their rates.
INSERT INTO op_seae (BSNO, MBLNO, ETD, FORWARDER, CORPID, OP, VESSEL, VOYAGE, ETA, ATD) VALUES ('BS0001', 'XMN0001', '2026-12-10', '厦门示例货运', 'C01', 'op01', 'EVER SAMPLE', '012E', '', '');
INSERT INTO op_seae (BSNO, MBLNO, ETD, FORWARDER, CORPID, OP, VESSEL, VOYAGE, ETA, ATD) VALUES ('BS0002', 'XMN0002', '2026-12-12', '厦门示例货运', 'C01', 'op02', 'EVER SAMPLE', '012E', '', '');
INSERT INTO code_currency (GID, CODENAME) VALUES ('1', 'RMB');
INSERT INTO code_currency (GID, CODENAME) VALUES ('2', 'USD');
INSERT INTO currency_exchange (GID, CURRENCYID, VALUE, STARTTIME, ENDTIME) VALUES ('1', '1', '1', '2026-01-01', '2027-01-01');
INSERT INTO currency_exchange (GID, CURRENCYID, VALUE, STARTTIME, ENDTIME) VALUES ('2', '2', '7.1', '2026-12-01', '2027-01-01');
