-- The stand-in invoicing software's database: the tables and columns that ReadMsg reads, and a few rows.
DROP TABLE IF EXISTS BM_XZQY;
DROP TABLE IF EXISTS BM_KH;
DROP TABLE IF EXISTS BM_SP;
DROP TABLE IF EXISTS qx_yhxx;
DROP TABLE IF EXISTS qx_jsxx;
DROP TABLE IF EXISTS qx_yhxx_jsxx;
CREATE TABLE BM_XZQY (BM TEXT PRIMARY KEY, MC TEXT);
CREATE TABLE BM_KH (BM TEXT PRIMARY KEY, MC TEXT, JM TEXT, SJBM TEXT DEFAULT '', SH TEXT, DZDH TEXT, YHZH TEXT, YJDZ TEXT, WJ INTEGER);
CREATE TABLE BM_SP (BM TEXT PRIMARY KEY, MC TEXT, GGXH TEXT, SJBM TEXT DEFAULT '', JLDW TEXT, SLV REAL, DJ REAL, HSJBZ INTEGER, WJ INTEGER);
CREATE TABLE qx_yhxx (DM TEXT PRIMARY KEY, ZSXM TEXT);
CREATE TABLE qx_jsxx (DM TEXT PRIMARY KEY, MC TEXT);
CREATE TABLE qx_yhxx_jsxx (YHXX_DM TEXT, JSXX_DM TEXT);

INSERT INTO BM_XZQY VALUES ('1100', '北京市');
INSERT INTO BM_XZQY VALUES ('4403', '  广东省深圳市南山区<科技园>''软件产业基地''第一期  ');

INSERT INTO BM_KH VALUES ('01', '华北客户', '', '', '', '', '', '', 0);
INSERT INTO BM_KH VALUES ('0101', '北京客户', '', '01', '', '', '', '', 0);
INSERT INTO BM_KH VALUES ('010101', '北京<星辰>科技有限公司', 'BJXC', '0101', '110105123456789', '北京市朝阳区 010-12345678', '工商银行 0200001234', 'xc@example.com', 1);
INSERT INTO BM_KH VALUES ('010102', '王记商店', 'WJSD', '0101', '11010', '北京市东城区', '', '', 1);

INSERT INTO BM_SP VALUES ('10', '办公用品', '', '', '', 0, 0, 0, 0);
INSERT INTO BM_SP VALUES ('1001', '纸张', '', '10', '', 0, 0, 0, 0);
INSERT INTO BM_SP VALUES ('100101', 'A4打印纸', '70g 500张', '1001', '包', 0.13, 113, 1, 1);
INSERT INTO BM_SP VALUES ('100102', '样品纸', '', '1001', '', 0.13, 0, 0, 1);

INSERT INTO qx_yhxx VALUES ('admin', '管理员');
INSERT INTO qx_yhxx VALUES ('kp01', '张三');
INSERT INTO qx_jsxx VALUES ('R01', '系统管理员');
INSERT INTO qx_yhxx_jsxx VALUES ('admin', 'R01');
